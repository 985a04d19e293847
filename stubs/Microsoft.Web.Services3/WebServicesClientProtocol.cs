// Stand-in for WSE 3.0 (Microsoft.Web.Services3), which no package registry serves here. It holds only
// the members that PririTra calls and does their work: a request goes to the Destination's Via (else its
// address, else Url) and carries a wsa:To header and a wsse:Security header with the UsernameTokens and
// a Timestamp.
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;

namespace Microsoft.Web.Services3
{
  public class WebServicesClientProtocol : SoapHttpClientProtocol
  {
    private const string Wsa = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
    private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
    private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
    private const string PasswordText = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

    public Addressing.EndpointReference Destination { get; set; }

    public SoapContext RequestSoapContext { get; } = new SoapContext();

    protected override WebRequest GetWebRequest(Uri uri)
    {
      return base.GetWebRequest(Destination == null ? uri : Destination.Via ?? Destination.Address);
    }

    protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
    {
      XmlDocument document = new XmlDocument();

      if (Destination != null)
      {
        message.Headers.Add(new SoapUnknownHeader { Element = Element(document, "wsa", "To", Wsa, Destination.Address.ToString()) });
      }

      XmlElement security = Element(document, "wsse", "Security", Wsse, null);

      foreach (Security.Tokens.UsernameToken token in RequestSoapContext.Security.Tokens)
      {
        XmlElement username_token = (XmlElement)security.AppendChild(Element(document, "wsse", "UsernameToken", Wsse, null));
        username_token.AppendChild(Element(document, "wsse", "Username", Wsse, token.Username));
        XmlElement password = (XmlElement)username_token.AppendChild(Element(document, "wsse", "Password", Wsse, token.Password));
        password.SetAttribute("Type", PasswordText);
      }

      DateTime created = DateTime.UtcNow;
      XmlElement timestamp = (XmlElement)security.AppendChild(Element(document, "wsu", "Timestamp", Wsu, null));
      timestamp.AppendChild(Element(document, "wsu", "Created", Wsu, XmlConvert.ToString(created, XmlDateTimeSerializationMode.Utc)));
      timestamp.AppendChild(Element(document, "wsu", "Expires", Wsu,
        XmlConvert.ToString(created.AddSeconds(RequestSoapContext.Security.Timestamp.TtlInSeconds), XmlDateTimeSerializationMode.Utc)));
      message.Headers.Add(new SoapUnknownHeader { Element = security });

      return base.GetWriterForMessage(message, bufferSize);
    }

    private static XmlElement Element(XmlDocument document, string prefix, string name, string ns, string text)
    {
      XmlElement element = document.CreateElement(prefix, name, ns);

      if (text != null)
      {
        element.InnerText = text;
      }

      return element;
    }
  }

  public class SoapContext
  {
    public Security.Security Security { get; } = new Security.Security();
  }
}

namespace Microsoft.Web.Services3.Addressing
{
  public class EndpointReference
  {
    public EndpointReference(Uri address)
    {
      Address = address;
    }

    public Uri Address { get; }

    public Uri Via { get; set; }
  }
}

namespace Microsoft.Web.Services3.Security
{
  public class Security
  {
    public List<Tokens.UsernameToken> Tokens { get; } = new List<Tokens.UsernameToken>();

    public Timestamp Timestamp { get; } = new Timestamp();
  }

  public class Timestamp
  {
    public int TtlInSeconds { get; set; } = 300;
  }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
  public enum PasswordOption
  {
    SendPlainText
  }

  public class UsernameToken
  {
    /// <summary>
    /// The option argument is ignored in this stub, and the password is always put in the header as
    /// text, whereas in WSE 3.0 SendHashed sends a digest and SendNone sends no password.
    /// </summary>
    public UsernameToken(string username, string password, PasswordOption option)
    {
      Username = username;
      Password = password;
    }

    public string Username { get; }

    public string Password { get; }
  }
}
