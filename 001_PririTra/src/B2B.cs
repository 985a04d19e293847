/*
 * Turns invoice files into upload records and calls a set of SOAP services, secured with WSE, to
 * upload invoices and to list and download invoices, PDFs, process protocols and registrations.
 * Callers set UserName, Password and BillerID first: every public service call reads these fields,
 * and both file loaders check each file name's prefix against BillerID. Files pass through
 * CreateNativeInvoiceList or CreateCresusInvoiceList into a list that UploadInvoice copies into a
 * proxy array. The Cresus path wraps XML in a fixed envelope, rewrites Country lines, validates
 * against the configured schema and re-encodes to UTF-8. Each remote call builds a fresh proxy,
 * endpoint and token, then copies the results into the nested Report, DownloadFile and
 * ProtocolReport types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PririTra
{
  /// <summary>
  /// Provides methods to manage invoice transfer with the Yellow eBill server
  /// </summary>
  public partial class B2B
  {
    /// <summary>
    /// Credentials and biller identifier that the public wrappers hand to the private service
    /// methods. Each wrapper reads the current values at call time, so a change takes effect on the
    /// next call. biller_id is also the prefix every invoice file name must carry in
    /// CreateNativeInvoice and CreateCresusInvoice. If it is still null when files are loaded,
    /// every file fails the mismatch check, because a string split from a name never equals null.
    /// </summary>
    private string user_name;
    private string password;
    private string biller_id;

    /// <summary>
    /// Gets or sets the user name.
    /// </summary>
    /// <value>The user name.</value>
    public string UserName { get { return user_name; } set { user_name = value; } }

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    /// <value>The password.</value>
    public string Password { get { return password; } set { password = value; } }

    /// <summary>
    /// Gets or sets the biller ID.
    /// </summary>
    /// <value>The biller ID.</value>
    public string BillerID { get { return biller_id; } set { biller_id = value; } }

    /// <summary>
    /// Loads each named file through CreateNativeInvoice into a new ArrayList, in argument order,
    /// with its bytes unchanged. The first file that fails its name, biller or type check throws,
    /// and the partly filled list is lost to the caller. With no arguments the result is an empty
    /// list.
    /// </summary>
    public System.Collections.ArrayList CreateNativeInvoiceList(params string[] file_names)
    {
      System.Collections.ArrayList invoice_list = new System.Collections.ArrayList();

      foreach (string file_name in file_names)
      {
        // Each call appends at most one invoice to the shared list, so the result keeps the order
        // of file_names.
        this.CreateNativeInvoice(invoice_list, file_name);
      }

      return invoice_list;
    }

    /// <summary>
    /// Works like CreateNativeInvoiceList but goes through CreateCresusInvoice, so XML files are
    /// wrapped, checked and schema-validated before they are added. The typed list can be passed
    /// straight to UploadInvoice, because List&lt;T&gt; implements IList.
    /// </summary>
    public System.Collections.Generic.List<PririTra.ValneZo.B2B.Invoice> CreateCresusInvoiceList(params string[] file_names)
    {
      System.Collections.Generic.List<PririTra.ValneZo.B2B.Invoice> invoice_list = new List<ValneZo.B2B.Invoice>();

      foreach (string file_name in file_names)
      {
        this.CreateCresusInvoice(invoice_list, file_name);
      }

      return invoice_list;
    }

    /// <summary>
    /// Gets the binary file.
    /// </summary>
    /// <param name="file_name">Name of the file.</param>
    /// <returns></returns>
    private static byte[] GetBinaryFile(string file_name)
    {
      // Opens the file read-only and reads its whole length in one call; FileMode.Open makes a
      // missing file throw FileNotFoundException. Both using blocks close the stream even when
      // ReadBytes throws.
      using (System.IO.FileStream file_stream = new System.IO.FileStream(file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read))
      {
        using (System.IO.BinaryReader data_reader = new System.IO.BinaryReader(file_stream))
        {
          return data_reader.ReadBytes((int)file_stream.Length);
        }
      }
    }

    /// <summary>
    /// Builds the upload document for a Cresus file. The file body, read as ISO-8859-1, goes
    /// between fixed header and trailer lines, so the result is a single Envelope document. Every
    /// line is then trimmed, checked and escaped. The text is saved next to the source, validated,
    /// and returned as UTF-8 bytes. A source that starts with its own XML declaration would place
    /// it after the header's declaration, and the validating reader rejects that.
    /// </summary>
    private static byte[] GetIsoXmlFile(string file_name)
    {
      System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
      // The header comes first so its declaration line is the first line of the document, as XML
      // requires.
      lines.AddRange(B2B.GetYellowbillHeader());

      // The file is decoded as ISO-8859-1 here and re-encoded as UTF-8 at the end, which matches
      // the encoding named in the header. A character such as é, one byte in the source, therefore
      // becomes two bytes in the upload.
      using (System.IO.StreamReader data_reader = new System.IO.StreamReader(file_name, Encoding.GetEncoding("iso-8859-1")))
      {
        string line;

        // ReadLine strips CR, LF and CRLF endings alike, so the source's line-ending style doesn't
        // matter.
        while ((line = data_reader.ReadLine()) != null)
        {
          lines.Add(line);
        }
      }

      // The trailer closes the Envelope element that the header opened.
      lines.AddRange(B2B.GetYellowbillTrailer());

      System.Text.StringBuilder buffer = new System.Text.StringBuilder();

      foreach (string line in lines)
      {
        // Trimming removes indentation and trailing spaces, so the exact-match tests below also
        // work on indented lines. Whitespace between an element's tags is kept.
        string fixed_line = line.Trim();

        // An empty account element aborts the whole file, but only when it stands alone on one
        // line. This happens before anything is written or validated.
        if (fixed_line == "<EBillAccountID></EBillAccountID>")
        {
          // This FormatException propagates out of CreateCresusInvoice, so the file's invoice is
          // never added to the list.
          throw new System.FormatException("Missing EBillAccountID in XML file");
        }

        // Only a Country element written on a single line is rewritten; one spread over several
        // lines passes through unchanged.
        if (fixed_line.StartsWith("<Country>") && fixed_line.EndsWith("</Country>"))
        {
          fixed_line = FixCountry(fixed_line);
        }

        // Every ampersand in every line, the header lines included, becomes the &amp; entity.
        // Lines are rejoined with a bare \n, because ReadLine has already removed the original
        // endings.
        buffer.Append(fixed_line.Replace("&", "&amp;"));
        buffer.Append('\n');
      }

      string data = buffer.ToString();

      // A copy of the final text is saved beside the source before validation, so the copy exists
      // even when validation then throws. For example, C:\in\123_7.xml gives C:\in\123_7
      // (upload).xml. Any exception while writing is caught and ignored, so writing the copy never
      // stops the upload path.
      try
      {
        System.IO.File.WriteAllText(
          System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(file_name),
            System.IO.Path.GetFileNameWithoutExtension(file_name) + " (upload).xml"),
          data,
          Encoding.UTF8);
      }
      catch
      {
      }

      // Throws FormatException on any schema error or warning, so no bytes are returned for a
      // document that doesn't validate cleanly.
      B2B.XmlValidate(data);

      // The bytes carry no byte-order mark: Encoding.GetBytes never emits a preamble.
      return Encoding.UTF8.GetBytes(data);
    }

    private static string FixCountry(string text)
    {
      // Cuts off the 9-character opening tag and the 10-character closing tag. For example,
      // "<Country>France</Country>" has length 25 and yields the 6 characters "France". Because
      // the caller has checked both tags, the text is at least 19 characters long, so the length
      // here is never negative.
      string country = text.Substring("<Country>".Length, text.Length - "<Country>".Length - "</Country>".Length);

      // Matching is case-insensitive, so "SUISSE" and "Suisse" both map to CH. The listed country
      // names become two-letter codes, and an empty element also becomes CH.
      switch (country.ToLowerInvariant())
      {
        case "suisse":
        case "schweiz":
        case "switzerland":
        case "svizzera":
        case "":
          return "<Country>CH</Country>";
        case "france":
        case "frankreich":
          return "<Country>FR</Country>";
        case "allemagne":
        case "deutschland":
          return "<Country>DE</Country>";
        default:
          // Unrecognised values of three or more characters are rejected. Shorter ones fall
          // through and the original line is returned as written. For example, "Italia" throws,
          // while "it" is kept in lower case.
          if (country.Length >= 3)
          {
            throw new System.FormatException("Invalid country specified in XML file : " + country);
          }
          break;
      }

      return text;
    }

    /// <summary>
    /// Reads the whole string with a validating reader and collects every schema message instead of
    /// stopping at the first. It then throws one FormatException that lists all errors or, when
    /// there are none, all warnings. The schema comes from the document's own schema location
    /// attribute, which GetYellowbillHeader fills from application settings.
    /// </summary>
    private static void XmlValidate(string xmlSource)
    {
      System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();

      System.Text.StringBuilder buffer_errors = new StringBuilder();
      System.Text.StringBuilder buffer_warnings = new StringBuilder();

      settings.ValidationType = System.Xml.ValidationType.Schema;
      // ProcessSchemaLocation makes the reader load the schema named by
      // xsi:noNamespaceSchemaLocation in the Envelope element; without this flag no schema would
      // be loaded from the document.
      settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation;
      // Warnings are raised only with this flag set, and they also make the method throw, so the
      // document must pass without any message at all.
      settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;

      // The handler collects messages instead of throwing. Without a handler, the reader would
      // throw XmlSchemaValidationException at the first error.
      settings.ValidationEventHandler += (sender, args) =>
      {
        switch (args.Severity)
        {
          case System.Xml.Schema.XmlSeverityType.Warning:
            // Embedded newlines become \r\n, matching the separator appended after each message.
            buffer_warnings.Append(args.Message.Replace("\n", "\r\n"));
            buffer_warnings.Append("\r\n");
            break;
          case System.Xml.Schema.XmlSeverityType.Error:
            buffer_errors.Append(args.Message.Replace("\n", "\r\n"));
            buffer_errors.Append("\r\n");
            break;
        }
      };

      System.IO.StringReader source_reader = new System.IO.StringReader(xmlSource);

      System.Xml.XmlReader validator = System.Xml.XmlReader.Create(source_reader, settings);

      // Reading every node to the end is what drives validation. Well-formedness problems are not
      // collected: Read throws them as XmlException, which propagates to the caller.
      do
      {
        // skip
      } while (validator.Read());

      // Errors take precedence: when both kinds occurred, only the errors appear in the exception
      // message.
      if (buffer_errors.Length > 0)
      {
        throw new System.FormatException("Invalid XML file, errors: " + buffer_errors.ToString());
      }

      if (buffer_warnings.Length > 0)
      {
        throw new System.FormatException("Invalid XML file, warnings: " + buffer_warnings.ToString());
      }
    }

    /// <summary>
    /// Gets the yellowbill header.
    /// </summary>
    /// <returns></returns>
    private static string[] GetYellowbillHeader()
    {
      // These fixed envelope lines go before the invoice body. Only the schema location varies,
      // and it is read from application settings on each call. These lines also pass through the
      // trim, ampersand and Country handling in GetIsoXmlFile.
      string[] header = {
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?>",
        "<Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"" + Properties.Settings.Default.YellowbillSchemaLocation + "\" type=\"\">",
        "<Header>",
        "<From>CresusYellow-1.0</From>",
        "<To>IPECeBILLServer</To>",
        "<UseCase>CreateybInvoice</UseCase>",
        "<SessionID>1</SessionID>",
        "<Version>1.2</Version>",
        "<Status>0</Status>",
        "</Header>"
      };

      return header;
    }

    /// <summary>
    /// Gets the yellowbill trailer.
    /// </summary>
    /// <returns></returns>
    private static string[] GetYellowbillTrailer()
    {
      // Closes the Envelope element opened by the header.
      string[] trailer = { "</Envelope>" };

      return trailer;
    }

    /// <summary>
    /// Uploads the invoice.
    /// </summary>
    /// <param name="invoices">The invoices.</param>
    /// <returns></returns>
    public string[] UploadInvoice(System.Collections.IList invoices)
    {
      // The public wrappers pass the stored credentials to private overloads with the same name.
      // The upload also passes the stored biller ID, while the list and download wrappers take the
      // biller or account ID as an argument.
      return this.UploadInvoice(this.user_name, this.password, this.biller_id, invoices);
    }

    /// <summary>
    /// Gets the payer list.
    /// </summary>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.Report[] GetPayerList(string e_bill_account_id, bool archive_data)
    {
      // The public name is GetPayerList, but it calls the private GetOpenList, which picks open or
      // archived entries from archive_data.
      return this.GetOpenList(this.user_name, this.password, e_bill_account_id, archive_data);
    }

    /// <summary>
    /// Gets the invoice list.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.Report[] GetInvoiceList(string biller_id, bool archive_data)
    {
      return this.GetInvoiceList(this.user_name, this.password, biller_id, archive_data);
    }
    
    /// <summary>
    /// Gets the process protocol list.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.ProtocolReport[] GetProcessProtocolList(string biller_id, bool archive_data)
    {
      return this.GetProcessProtocolList(this.user_name, this.password, biller_id, archive_data);
    }

    /// <summary>
    /// Gets the registration list.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.ProtocolReport[] GetRegistrationList(string biller_id, bool archive_data)
    {
      return this.GetRegistrationList(this.user_name, this.password, biller_id, archive_data);
    }

    /// <summary>
    /// Gets the payer invoices.
    /// </summary>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.DownloadFile[] GetPayerInvoices(string e_bill_account_id, DateTime delivery_date, bool archive_data)
    {
      // Payer invoices and PDFs both take an account ID and a delivery date and use the payer
      // download proxy.
      return this.GetPayerInvoices(this.user_name, this.password, e_bill_account_id, delivery_date, archive_data);
    }

    /// <summary>
    /// Gets the payer PDFs.
    /// </summary>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.DownloadFile[] GetPayerPDFs(string e_bill_account_id, DateTime delivery_date, bool archive_data)
    {
      return this.GetPayerPDFs(this.user_name, this.password, e_bill_account_id, delivery_date, archive_data);
    }
    
    /// <summary>
    /// Gets the invoice.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.DownloadFile[] GetInvoice(string biller_id, DateTime delivery_date, bool archive_data)
    {
      // The biller-side downloads from here on use the biller download proxy and its settings.
      return this.GetInvoice(this.user_name, this.password, biller_id, delivery_date, archive_data);
    }    

    /// <summary>
    /// Gets the process protocol.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="creation_date">The creation_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.DownloadFile[] GetProcessProtocol(string biller_id, DateTime creation_date, bool archive_data)
    {
      return this.GetProcessProtocol(this.user_name, this.password, biller_id, creation_date, archive_data);
    }

    /// <summary>
    /// Gets the registration.
    /// </summary>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="creation_date">The creation_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    public B2B.DownloadFile[] GetRegistration(string biller_id, DateTime creation_date, bool archive_data)
    {
      return this.GetRegistration(this.user_name, this.password, biller_id, creation_date, archive_data);
    }  

    /// <summary>
    /// Uploads the invoice.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="invoice_list">The invoice_list.</param>
    /// <returns></returns>
    private string[] UploadInvoice(string username, string password, string biller_id, IList invoice_list)
    {
      // Every service call repeats this setup on a new proxy. It adds a WS-Security username token
      // built from the given credentials, and an endpoint whose address comes from one setting and
      // whose Via URL comes from another. It also gives the request timestamp a 60-second
      // lifetime. Nothing is cached, so changed settings or credentials apply on the next call.
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.UploadInvoiceProxy remote_proxy = new ValneZo.B2B.UploadInvoiceProxy();

      // Destination is the logical address placed in the message's addressing header; Via is the
      // transport address the request is actually sent to, so the two can differ.
      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(new System.Uri(Properties.Settings.Default.UploadServiceDestination));
      destination.Via = new System.Uri(Properties.Settings.Default.UploadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      // The request timestamp expires 60 seconds after it is created.
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;
      // Copies the caller's list into the typed array the proxy needs. Every element must be a
      // ValneZo.B2B.Invoice, as the Create methods produce, or CopyTo throws.
      ValneZo.B2B.Invoice[] invoices = new ValneZo.B2B.Invoice[invoice_list.Count];

      invoice_list.CopyTo(invoices, 0);
      // The service returns only the invoices it reports as not processed.
      ValneZo.B2B.NotProcessedInvoice[] not_processed = remote_proxy.UploadFiles(invoices, biller_id);

      // A null result becomes an empty array, so callers get an empty array rather than null when
      // nothing is reported.
      string[] not_processed_invoices = new string[not_processed == null ? 0 : not_processed.Length];

      for (int i = 0; i < not_processed_invoices.Length; i++)
      {
        // Rebuilds a name in the same biller_transaction.type pattern the Create methods parse.
        // For example, biller 123, transaction 7 and type PDF give "123_7.PDF". The type is the
        // uppercased one that was sent, so the extension's case can differ from the original
        // file's.
        not_processed_invoices[i] = string.Format(
          "{0}_{1}.{2}",
          this.biller_id,
          not_processed[i].TransactionID,
          not_processed[i].FileType);
      }

      return not_processed_invoices;
    }

    /// <summary>
    /// Gets the open list.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.Report[] GetOpenList(string username, string password, string e_bill_account_id, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.DownloadInvoice remote_proxy = new ValneZo.B2B.DownloadInvoice();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.DownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.DownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // archive_data chooses between two separate remote operations. The biller-side calls below
      // instead pass archive_data to the service as an argument.
      ValneZo.B2B.Report[] invoice_list = archive_data
        ? remote_proxy.GetArchiveList(e_bill_account_id)
        : remote_proxy.GetOpenList(e_bill_account_id);

      // Each proxy Report is copied into the nested B2B.Report, so the public API returns this
      // class's own types. The result keeps the service's order and length.
      Report[] reports = new Report[invoice_list.Length];

      for (int i = 0; i < invoice_list.Length; i++)
      {
        reports[i] = new Report(invoice_list[i]);
      }

      return reports;
    }

    /// <summary>
    /// Gets the invoice list.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.Report[] GetInvoiceList(string username, string password, string biller_id, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // The biller download proxy takes archive_data as a parameter itself.
      ValneZo.B2B.Report[] invoice_list = remote_proxy.GetInvoiceList(biller_id, archive_data);
      Report[] reports = new Report[invoice_list.Length];

      for (int i = 0; i < invoice_list.Length; i++)
      {
        reports[i] = new Report(invoice_list[i]);
      }

      return reports;
    }

    /// <summary>
    /// Gets the process protocol list.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.ProtocolReport[] GetProcessProtocolList(string username, string password, string biller_id, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // Process protocols and registrations both map to ProtocolReport, which keeps only the
      // creation date and the file type.
      ValneZo.B2B.ProtocolReport[] protocol_report = remote_proxy.GetProcessProtocolList(biller_id, archive_data);

      ProtocolReport[] reports = new ProtocolReport[protocol_report.Length];

      for (int i = 0; i < protocol_report.Length; i++)
      {
        reports[i] = new ProtocolReport(protocol_report[i]);
      }

      return reports;
    }

    /// <summary>
    /// Gets the registration list.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.ProtocolReport[] GetRegistrationList(string username, string password, string biller_id, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      ValneZo.B2B.ProtocolReport[] registration_report = remote_proxy.GetRegistrationList(biller_id, archive_data);

      ProtocolReport[] reports = new ProtocolReport[registration_report.Length];

      for (int i = 0; i < registration_report.Length; i++)
      {
        reports[i] = new ProtocolReport(registration_report[i]);
      }

      return reports;
    }

    /// <summary>
    /// Gets the payer invoices.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.DownloadFile[] GetPayerInvoices(string username, string password, string e_bill_account_id, DateTime delivery_date, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.DownloadInvoice remote_proxy = new ValneZo.B2B.DownloadInvoice();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.DownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.DownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // Invoice files for one payer account and delivery date, taken from the archive or from the
      // open set.
      ValneZo.B2B.DownloadFile[] invoices = archive_data
        ? remote_proxy.GetInvoicesArchive(e_bill_account_id, delivery_date)
        : remote_proxy.GetInvoices(e_bill_account_id, delivery_date);

      DownloadFile[] downloads = new DownloadFile[invoices.Length];

      for (int i = 0; i < invoices.Length; i++)
      {
        downloads[i] = new DownloadFile(invoices[i]);
      }

      return downloads;
    }

    /// <summary>
    /// Gets the payer PDFs.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="e_bill_account_id">The e_bill_account_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.DownloadFile[] GetPayerPDFs(string username, string password, string e_bill_account_id, DateTime delivery_date, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.DownloadInvoice remote_proxy = new ValneZo.B2B.DownloadInvoice();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.DownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.DownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // PDFs for the same account and date, chosen from the archive or the open set in the same
      // way as GetPayerInvoices.
      ValneZo.B2B.DownloadFile[] pdfs = archive_data
        ? remote_proxy.GetPDFArchive(e_bill_account_id, delivery_date)
        : remote_proxy.GetPDF(e_bill_account_id, delivery_date);

      DownloadFile[] downloads = new DownloadFile[pdfs.Length];

      for (int i = 0; i < pdfs.Length; i++)
      {
        // An entry without a file name or without data stays null at its index. The array length
        // still equals the service's count, so callers must skip nulls. The other download methods
        // wrap every entry without this check.
        if (pdfs[i].Filename != null && pdfs[i].Data != null)
        {
          downloads[i] = new DownloadFile(pdfs[i]);
        }
        else
        {
          downloads[i] = null;
        }
      }

      return downloads;
    }
    
    /// <summary>
    /// Gets the invoice.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="delivery_date">The delivery_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.DownloadFile[] GetInvoice(string username, string password, string biller_id, DateTime delivery_date, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // Unlike GetPayerPDFs, every entry is wrapped here, including one whose data or name is
      // null.
      ValneZo.B2B.DownloadFile[] invoices = remote_proxy.GetInvoice(biller_id, delivery_date, archive_data);
      DownloadFile[] downloads = new DownloadFile[invoices.Length];

      for (int i = 0; i < invoices.Length; i++)
      {
        downloads[i] = new DownloadFile(invoices[i]);
      }

      return downloads;
    }

    /// <summary>
    /// Gets the process protocol.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="creation_date">The creation_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.DownloadFile[] GetProcessProtocol(string username, string password, string biller_id, DateTime creation_date, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      // Protocol files are selected by creation date instead of delivery date.
      ValneZo.B2B.DownloadFile[] files = remote_proxy.GetProcessProtocol(biller_id, creation_date, archive_data);
      DownloadFile[] downloads = new DownloadFile[files.Length];

      for (int i = 0; i < files.Length; i++)
      {
        downloads[i] = new DownloadFile(files[i]);
      }

      return downloads;
    }

    /// <summary>
    /// Gets the registration.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="password">The password.</param>
    /// <param name="biller_id">The biller_id.</param>
    /// <param name="creation_date">The creation_date.</param>
    /// <param name="archive_data">if set to <c>true</c> [archive_data].</param>
    /// <returns></returns>
    private B2B.DownloadFile[] GetRegistration(string username, string password, string biller_id, DateTime creation_date, bool archive_data)
    {
      Microsoft.Web.Services3.Security.Tokens.UsernameToken user_token = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(username, password, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
      ValneZo.B2B.BillerDownloadProxy remote_proxy = new ValneZo.B2B.BillerDownloadProxy();

      Microsoft.Web.Services3.Addressing.EndpointReference destination = new Microsoft.Web.Services3.Addressing.EndpointReference(
        new System.Uri(Properties.Settings.Default.BillerDownloadServiceDestination));

      destination.Via = new System.Uri(Properties.Settings.Default.BillerDownloadServiceVia);
      remote_proxy.Destination = destination;

      remote_proxy.RequestSoapContext.Security.Tokens.Add(user_token);
      remote_proxy.RequestSoapContext.Security.Timestamp.TtlInSeconds = 60;

      ValneZo.B2B.DownloadFile[] files = remote_proxy.GetRegistration(biller_id, creation_date, archive_data);
      DownloadFile[] downloads = new DownloadFile[files.Length];

      for (int i = 0; i < files.Length; i++)
      {
        downloads[i] = new DownloadFile(files[i]);
      }

      return downloads;
    }

    /// <summary>
    /// Parses a file name of the form biller_transaction.ext, for example "123_INV7.pdf". The
    /// extension gives FileType "PDF", the text between the first underscore and the next dot gives
    /// TransactionID "INV7", and the part before the first underscore must equal BillerID. Only XML
    /// and PDF are accepted, and both are sent as raw bytes. The invoice is appended to the list
    /// only after every check passes.
    /// </summary>
    public void CreateNativeInvoice(System.Collections.ArrayList invoices, string file_name)
    {
      ValneZo.B2B.Invoice invoice = new PririTra.ValneZo.B2B.Invoice();
      
      System.IO.FileInfo file_info = new System.IO.FileInfo(file_name);

      // Extension includes the leading dot (".pdf"), so element 1 of the split is the bare
      // extension. A file with no extension has an empty Extension, and this index throws
      // IndexOutOfRangeException.
      invoice.FileType = file_info.Extension.Split('.')[1].ToUpper();
      // Name excludes the directory. With more underscores, as in "123_A_B.xml", only "A" becomes
      // the transaction ID. A name with no underscore throws IndexOutOfRangeException here, before
      // the biller check runs.
      invoice.TransactionID = file_info.Name.Split('_')[1].Split('.')[0];

      string file_biller_id = file_info.Name.Split('_')[0];

      // The comparison is ordinal and case-sensitive.
      if (file_biller_id != biller_id)
      {
        throw new ApplicationException("Invalid invoice file: biller ID mismatch");
      }

      // The ToUpper above makes ".xml" and ".XML" land in the same case.
      switch (invoice.FileType)
      {
        case "XML":
          invoice.Data = GetBinaryFile(file_info.FullName);
          break;
        case "PDF":
          invoice.Data = GetBinaryFile(file_info.FullName);
          break;
        default:
          throw new System.ApplicationException(string.Format("Invalid file type: {0} not supported", invoice.FileType));
      }

      // Only reached when every check passed, so a failing file leaves the list untouched.
      invoices.Add(invoice);
    }

    /// <summary>
    /// Follows the same name rules and checks as CreateNativeInvoice, except that XML files go
    /// through GetIsoXmlFile. They are therefore wrapped in the envelope, re-encoded to UTF-8 and
    /// validated, and may throw FormatException. PDFs are still sent as raw bytes.
    /// </summary>
    public void CreateCresusInvoice(System.Collections.Generic.List<ValneZo.B2B.Invoice> invoices, string file_name)
    {
      ValneZo.B2B.Invoice invoice = new PririTra.ValneZo.B2B.Invoice();

      System.IO.FileInfo file_info = new System.IO.FileInfo(file_name);

      invoice.FileType = file_info.Extension.Split('.')[1].ToUpper();
      invoice.TransactionID = file_info.Name.Split('_')[1].Split('.')[0];

      string file_biller_id = file_info.Name.Split('_')[0];

      if (file_biller_id != biller_id)
      {
        throw new System.ApplicationException("Invalid invoice file: biller ID mismatch");
      }

      switch (invoice.FileType)
      {
        case "XML":
          invoice.Data = GetIsoXmlFile(file_info.FullName);
          break;
        case "PDF":
          invoice.Data = GetBinaryFile(file_info.FullName);
          break;
        default:
          throw new System.ApplicationException(string.Format("Invalid file type: {0} not supported", invoice.FileType));
      }

      invoices.Add(invoice);
    }

    /// <summary>
    /// Report
    /// </summary>
    public partial class Report
    {
      /// <summary>
      /// Snapshot of a proxy Report's Count, DeliveryDate and FileType, taken in the constructor.
      /// Later changes to the proxy object don't affect it.
      /// </summary>
      private int count;
      private DateTime delivery_date;
      private string file_type;

      /// <summary>
      /// CTOR
      /// </summary>
      /// <param name="report">The report.</param>
      public Report(ValneZo.B2B.Report report)
      {
        // The constructor reads the proxy object directly, so a null entry from the service throws
        // NullReferenceException here.
        this.count = report.Count;
        this.delivery_date = report.DeliveryDate;
        this.file_type = report.FileType;
      }

      /// <summary>
      /// Gets the count.
      /// </summary>
      /// <value>The count.</value>
      public int Count { get { return count; } }

      /// <summary>
      /// Gets the delivery date.
      /// </summary>
      /// <value>The delivery date.</value>
      public DateTime DeliveryDate { get { return delivery_date; } }
      
      /// <summary>
      /// Gets the type of the file.
      /// </summary>
      /// <value>The type of the file.</value>
      public string FileType { get { return file_type; } }
    }

    /// <summary>
    /// Download file
    /// </summary>
    public class DownloadFile
    {
      /// <summary>
      /// data refers to the same array the proxy object returned, not a copy. Changes made through
      /// Data are visible to anyone holding that proxy object.
      /// </summary>
      private byte[] data;
      private string file_name;

      /// <summary>
      /// CTOR
      /// </summary>
      /// <param name="file">The file.</param>
      public DownloadFile(ValneZo.B2B.DownloadFile file)
      {
        this.data = file.Data;
        this.file_name = file.Filename;
      }
      
      /// <summary>
      /// Gets the data.
      /// </summary>
      /// <value>The data.</value>
      public byte[] Data { get { return data; } }
      
      /// <summary>
      /// Gets the name of the file.
      /// </summary>
      /// <value>The name of the file.</value>
      public string FileName { get { return file_name; } }
    }

    /// <summary>
    /// Protocol Report
    /// </summary>
    public class ProtocolReport
    {
      /// <summary>
      /// Keeps only the proxy's CreateDate and FileType; the date is exposed here as CreationDate.
      /// </summary>
      private DateTime creation_date;
      private string file_type;

      /// <summary>
      /// CTOR
      /// </summary>
      /// <param name="report">The report.</param>
      public ProtocolReport(ValneZo.B2B.ProtocolReport report)
      {
        this.creation_date = report.CreateDate;
        this.file_type = report.FileType;
      }

      /// <summary>
      /// Gets the creation date.
      /// </summary>
      /// <value>The creation date.</value>
      public DateTime CreationDate { get { return creation_date; } }
      
      /// <summary>
      /// Gets the type of the file.
      /// </summary>
      /// <value>The type of the file.</value>
      public string FileType { get { return file_type; } }
    }
  }
}
