// Stand-in for the e-bill B2B server, which can't be had here: a small working replacement, started as
// "mono EbillServer.exe PORT DATAFOLDER USER PASSWORD". On http://127.0.0.1:PORT/ only, it serves the
// stand-in schema and answers, as SOAP 1.1 document/literal, every operation that PririTra's proxies call,
// for requests whose wsse:Security header names USER and PASSWORD and has not expired. It keeps all as
// files under DATAFOLDER:
//   billers/BILLERID/invoices|protocols|registrations/new|archive/yyyy-MM-dd/FILE
//   payers/EBILLACCOUNTID/new|archive/yyyy-MM-dd/FILE
// A file is new until it has been downloaded once without the archive flag; it then moves to archive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace EbillServer
{
  public class Server
  {
    private const string Ns = "http://www.valnezo.ch";
    private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
    private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
    private static readonly string[] Services = { "/B2BWebServices/UploadInvoice.asmx", "/B2BWebServices/DownloadInvoice.asmx", "/B2BWebServices/BillerDownloadServices.asmx" };

    private readonly HttpListener listener = new HttpListener();
    private readonly string data;
    private readonly string user;
    private readonly string password;

    public static void Main(string[] args)
    {
      Server server = new Server(int.Parse(args[0]), args[1], args[2], args[3]);
      Console.WriteLine("E-bill stand-in server on http://127.0.0.1:{0}/, data in {1}", args[0], args[1]);
      server.Run();
    }

    public Server(int port, string data, string user, string password)
    {
      this.data = data;
      this.user = user;
      this.password = password;
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
    }

    public void Run()
    {
      while (listener.IsListening)
      {
        HttpListenerContext context;

        try
        {
          context = listener.GetContext();
        }
        catch (Exception)
        {
          return;
        }

        Handle(context);
      }
    }

    public void Stop()
    {
      listener.Close();
    }

    private void Handle(HttpListenerContext context)
    {
      string path = context.Request.Url.AbsolutePath;
      string answer = "";
      context.Response.StatusCode = 200;

      if (context.Request.HttpMethod == "GET" && path == "/Schema/ybInvoice_V1.2.xsd")
      {
        answer = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ybInvoice_V1.2.xsd"));
      }
      else if (context.Request.HttpMethod == "POST" && Services.Contains(path))
      {
        try
        {
          XmlDocument request = new XmlDocument();
          request.Load(context.Request.InputStream);
          answer = Envelope(Answer(request));
        }
        catch (Exception e)
        {
          context.Response.StatusCode = 500;
          answer = Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" + SecurityElement.Escape(e.Message) + "</faultstring></soap:Fault>");
        }
      }
      else
      {
        context.Response.StatusCode = 404;
      }

      byte[] bytes = Encoding.UTF8.GetBytes(answer);
      context.Response.ContentType = "text/xml; charset=utf-8";
      context.Response.ContentLength64 = bytes.Length;
      context.Response.OutputStream.Write(bytes, 0, bytes.Length);
      context.Response.Close();
    }

    private static string Envelope(string body)
    {
      return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
    }

    private string Answer(XmlDocument request)
    {
      XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
      names.AddNamespace("soap", Soap);
      names.AddNamespace("wsse", Wsse);
      Authenticate((XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security", names), names);

      XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
      string operation = call.LocalName;
      Func<string, string> argument = name => call[name, Ns]?.InnerText;
      bool archive = argument("ArchiveData") == "true" || operation.EndsWith("Archive") || operation == "GetArchiveList";
      string account = argument("eBillAccountID");
      string biller = argument("BillerID");
      string result;

      switch (operation)
      {
        case "UploadFiles":
          result = Upload(call["Invoices", Ns], biller);
          break;
        case "GetOpenList":
        case "GetArchiveList":
          result = Reports(Payer(account), archive, "Report", "DeliveryDate");
          break;
        case "GetInvoices":
        case "GetInvoicesArchive":
          result = Files(Payer(account), Day(argument("DeliveryDate")), archive, "RGXMLSIG");
          break;
        case "GetPDF":
        case "GetPDFArchive":
          result = Files(Payer(account), Day(argument("DeliveryDate")), archive, "PDF");
          break;
        case "GetInvoiceListWithIDs":
          result = string.Concat(Entries(Payer(account), archive).Select(file => Item("InvoiceReportWithID",
            "BillerID", Path.GetFileNameWithoutExtension(file).Split('_')[0],
            "TransactionID", Path.GetFileNameWithoutExtension(file).Split('_').Last(),
            "DeliveryDate", DayOf(file) + "T00:00:00",
            "FileType", TypeOf(Payer(account), file))));
          break;
        case "GetInvoiceByID":
          string file_found = Entries(Payer(account), false).Concat(Entries(Payer(account), true)).FirstOrDefault(file =>
            Path.GetFileNameWithoutExtension(file) == biller + "_" + argument("TransactionID") && TypeOf(Payer(account), file) == argument("FileType"));
          result = Serve(Payer(account), file_found ?? throw new FileNotFoundException("No such invoice: " + argument("TransactionID")));
          break;
        case "GetInvoiceList":
          result = Reports(Biller(biller, "invoices"), archive, "Report", "DeliveryDate");
          break;
        case "GetInvoice":
          result = Files(Biller(biller, "invoices"), Day(argument("DeliveryDate")), archive, null);
          break;
        case "GetProcessProtocolList":
        case "GetRegistrationList":
          result = Reports(Biller(biller, operation == "GetRegistrationList" ? "registrations" : "protocols"), archive, "ProtocolReport", "CreateDate");
          break;
        case "GetProcessProtocol":
        case "GetRegistration":
          result = Files(Biller(biller, operation == "GetRegistration" ? "registrations" : "protocols"), Day(argument("CreateDate")), archive, null);
          break;
        default:
          throw new InvalidOperationException("Unknown operation: " + operation);
      }

      return "<" + operation + "Response xmlns=\"" + Ns + "\"><" + operation + "Result>" + result + "</" + operation + "Result></" + operation + "Response>";
    }

    private void Authenticate(XmlElement security, XmlNamespaceManager names)
    {
      bool known = security != null && security.SelectNodes("wsse:UsernameToken", names).Cast<XmlElement>().Any(token =>
        token["Username", Wsse]?.InnerText == user && token["Password", Wsse]?.InnerText == password);

      if (!known)
      {
        throw new SecurityException("The security token could not be authenticated or authorized");
      }

      XmlElement expires = security["Timestamp", Wsu]?["Expires", Wsu];

      if (expires == null || XmlConvert.ToDateTime(expires.InnerText, XmlDateTimeSerializationMode.Utc) < DateTime.UtcNow)
      {
        throw new SecurityException("The message has expired");
      }
    }

    /// <summary>
    /// Takes each valid invoice into the biller's delivery of the day and, by the EBillAccountID that the
    /// XML of its TransactionID names, into that payer's; leaves the biller a process protocol.
    /// </summary>
    private string Upload(XmlElement invoices, string biller)
    {
      List<XmlElement> list = invoices == null ? new List<XmlElement>() : invoices.ChildNodes.OfType<XmlElement>().ToList();
      Dictionary<string, string> accounts = new Dictionary<string, string>();
      string today = DateTime.Today.ToString("yyyy-MM-dd");
      StringBuilder result = new StringBuilder();
      StringBuilder protocol = new StringBuilder("<Protocol BillerID=\"" + SecurityElement.Escape(biller) + "\">");

      foreach (XmlElement invoice in list.Where(invoice => invoice["FileType", Ns]?.InnerText == "XML"))
      {
        string account = Account(Convert.FromBase64String(invoice["Data", Ns]?.InnerText ?? ""));

        if (account != null)
        {
          accounts[invoice["TransactionID", Ns]?.InnerText ?? ""] = account;
        }
      }

      foreach (XmlElement invoice in list)
      {
        string type = invoice["FileType", Ns]?.InnerText ?? "";
        string transaction = invoice["TransactionID", Ns]?.InnerText ?? "";
        byte[] bytes = Convert.FromBase64String(invoice["Data", Ns]?.InnerText ?? "");
        bool taken = type == "XML" ? Account(bytes) != null : type == "PDF" && Encoding.ASCII.GetString(bytes.Take(4).ToArray()) == "%PDF";

        protocol.Append(Item("Invoice", "TransactionID", transaction, "FileType", type, "Processed", taken ? "true" : "false"));

        if (!taken)
        {
          result.Append(Item("NotProcessedInvoice", "TransactionID", transaction, "FileType", type));
          continue;
        }

        string name = biller + "_" + transaction + "." + type.ToLowerInvariant();
        Store(Biller(biller, "invoices"), today, name, bytes);

        if (accounts.TryGetValue(transaction, out string account))
        {
          Store(Payer(account), today, name, bytes);
        }
      }

      protocol.Append("</Protocol>");
      Store(Biller(biller, "protocols"), today, "protocol_" + DateTime.Now.ToString("HHmmssfff") + ".xml", Encoding.UTF8.GetBytes(protocol.ToString()));

      return result.ToString();
    }

    /// <summary>
    /// The first EBillAccountID of a well-formed XML document, or null where it is missing or empty.
    /// </summary>
    private static string Account(byte[] bytes)
    {
      try
      {
        XmlDocument document = new XmlDocument();
        document.Load(new MemoryStream(bytes));
        string account = document.GetElementsByTagName("EBillAccountID").Cast<XmlNode>().FirstOrDefault()?.InnerText.Trim();

        return string.IsNullOrEmpty(account) ? null : account;
      }
      catch (XmlException)
      {
        return null;
      }
    }

    private string Biller(string biller, string kind)
    {
      return Path.Combine(data, "billers", biller ?? "", kind);
    }

    private string Payer(string account)
    {
      return Path.Combine(data, "payers", account ?? "");
    }

    private static void Store(string box, string day, string name, byte[] bytes)
    {
      string folder = Path.Combine(box, "new", day);
      Directory.CreateDirectory(folder);
      File.WriteAllBytes(Path.Combine(folder, name), bytes);
    }

    private static IEnumerable<string> Entries(string box, bool archive)
    {
      string folder = Path.Combine(box, archive ? "archive" : "new");

      return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(file => file, StringComparer.Ordinal) : Enumerable.Empty<string>();
    }

    private static string DayOf(string file)
    {
      return Path.GetFileName(Path.GetDirectoryName(file));
    }

    /// <summary>
    /// A date sent by a client matches by day.
    /// </summary>
    private static string Day(string date)
    {
      return (date ?? "").Length >= 10 ? date.Substring(0, 10) : date;
    }

    /// <summary>
    /// The file's extension in capitals, but a payer's XML invoices are of type RGXMLSIG.
    /// </summary>
    private string TypeOf(string box, string file)
    {
      string type = Path.GetExtension(file).TrimStart('.').ToUpperInvariant();

      return type == "XML" && box.StartsWith(Path.Combine(data, "payers")) ? "RGXMLSIG" : type;
    }

    private string Reports(string box, bool archive, string item, string date_name)
    {
      return string.Concat(Entries(box, archive).GroupBy(file => new { Day = DayOf(file), Type = TypeOf(box, file) }).Select(group =>
        item == "Report"
          ? Item(item, date_name, group.Key.Day + "T00:00:00", "FileType", group.Key.Type, "Count", group.Count().ToString())
          : Item(item, date_name, group.Key.Day + "T00:00:00", "FileType", group.Key.Type)));
    }

    private string Files(string box, string day, bool archive, string type)
    {
      return string.Concat(Entries(box, archive).Where(file => DayOf(file) == day && (type == null || TypeOf(box, file) == type)).ToList()
        .Select(file => "<DownloadFile>" + Serve(box, file) + "</DownloadFile>"));
    }

    /// <summary>
    /// A file's Data and Filename; a new file moves to the archive once it is served.
    /// </summary>
    private static string Serve(string box, string file)
    {
      string content = Item(null, "Data", Convert.ToBase64String(File.ReadAllBytes(file)), "Filename", Path.GetFileName(file));
      string archived = Path.Combine(box, "archive", DayOf(file), Path.GetFileName(file));

      if (file != archived)
      {
        Directory.CreateDirectory(Path.GetDirectoryName(archived));
        File.Delete(archived);
        File.Move(file, archived);
      }

      return content;
    }

    /// <summary>
    /// An element of the service namespace with one child element for each name and value; no element
    /// around the children where the name is null.
    /// </summary>
    private static string Item(string name, params string[] children)
    {
      StringBuilder item = new StringBuilder(name == null ? "" : "<" + name + ">");

      for (int i = 0; i < children.Length; i += 2)
      {
        item.Append("<" + children[i] + ">" + SecurityElement.Escape(children[i + 1]) + "</" + children[i] + ">");
      }

      return item.Append(name == null ? "" : "</" + name + ">").ToString();
    }
  }
}
