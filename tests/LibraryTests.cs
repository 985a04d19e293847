/*
 * Drives the library's B2B client and proxies against the e-bill server that the shared fixture
 * starts. The tests check that files placed under the server's data folder, or uploaded through
 * the library, can be listed, fetched and then found only in the archive. They also check that
 * invoice files are converted, or refused with the expected messages. All classes in the ebill
 * collection share one server and one data folder, so each test uses its own biller ID and payer
 * account to stay clear of other tests' files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Web.Services3.Security.Tokens;
using PririTra.ValneZo.B2B;
using Xunit;
using static PririTra.Tests.EbillFixture;

namespace PririTra.Tests
{
  [Collection("ebill")]
  public class LibraryTests
  {
    private readonly EbillFixture ebill;

    public LibraryTests(EbillFixture ebill)
    {
      this.ebill = ebill;
    }

    [Fact]
    public void Registrations_AreListedAndServed_ThenArchived()
    {
      // Placing the file straight into the registrations/new/day folder where the server looks
      // skips an upload; the day folder's name comes back as CreateDate at midnight.
      string folder = Directory.CreateDirectory(Path.Combine(ebill.Data, "billers", "41020", "registrations", "new", Today)).FullName;
      File.WriteAllText(Path.Combine(folder, "registration.xml"), "<Registration />");
      B2B b2b = Client("41020");

      B2B.ProtocolReport report = b2b.GetRegistrationList("41020", false).Single();
      // The server reports the extension in capitals as FileType, and in a biller's folder XML
      // stays XML.
      Assert.Equal(DateTime.Today, report.CreationDate);
      Assert.Equal("XML", report.FileType);

      // Fetching serves the file and moves it from new to archive, so the list without the archive
      // flag is then empty and the archived list holds the one entry.
      B2B.DownloadFile file = b2b.GetRegistration("41020", report.CreationDate, false).Single();
      Assert.Equal("registration.xml", file.FileName);
      Assert.Equal("<Registration />", Encoding.UTF8.GetString(file.Data));
      Assert.Empty(b2b.GetRegistrationList("41020", false));
      Assert.Single(b2b.GetRegistrationList("41020", true));
    }

    [Fact]
    public void InvoiceListsFromFiles_AreUploaded()
    {
      string folder = NewFolder();
      string native = Invoice(folder, "41021", "1", "41100000000000201");
      string cresus = Invoice(folder, "41021", "2", "41100000000000201");
      B2B b2b = Client("41021");

      // An empty result means the server took every file, since it answers only with the files it
      // refused.
      Assert.Empty(b2b.UploadInvoice(b2b.CreateNativeInvoiceList(native + ".xml", native + ".pdf")));
      var invoices = b2b.CreateCresusInvoiceList(cresus + ".xml", cresus + ".pdf");
      Assert.StartsWith("<?xml", Encoding.UTF8.GetString(invoices[0].Data));
      Assert.Empty(b2b.UploadInvoice(invoices));

      // Both XML invoices name the same account, so they land in that payer's folder for today;
      // the server types a payer's XML as RGXMLSIG and groups files by day and type, which gives
      // Count 2.
      Assert.Equal(2, b2b.GetPayerList("41100000000000201", false).Single(r => r.FileType == "RGXMLSIG").Count);
    }

    [Fact]
    public void DownloadInvoice_ListsWithIDs_ServesByID_AndAnswersAsyncCallsByEvent()
    {
      // Stores 41022_1 as XML and PDF for the biller and for the payer; the PDF follows the XML's
      // account because both share the transaction ID.
      Upload("41022", "1", "41100000000000202");
      DownloadInvoice proxy = new DownloadInvoice();
      // The server refuses any request without a UsernameToken that matches the fixture's user and
      // password.
      proxy.RequestSoapContext.Security.Tokens.Add(new UsernameToken(User, Password, PasswordOption.SendPlainText));

      InvoiceReportWithID[] list = proxy.GetInvoiceListWithIDs("41100000000000202", false);
      B2B.Report report = new B2B.Report(list.Single(r => r.FileType == "RGXMLSIG"));
      // BillerID and TransactionID come from the stored name 41022_1, split at the underscore; the
      // entry carries no count, and the report built from it is expected to give -1.
      Assert.Equal(new object[] { "41022", "1", -1, DateTime.Today }, new object[] { report.BillerId, report.TransactionId, report.Count, report.DeliveryDate });

      // Serving by ID moves the XML to the archive, so the open list below holds only the PDF
      // group.
      ValneZo.B2B.DownloadFile file = proxy.GetInvoiceByID("41100000000000202", "41022", "1", "RGXMLSIG");
      Assert.Equal("41022_1.xml", file.Filename);

      ManualResetEvent answered = new ManualResetEvent(false);
      Report[] open = null;
      proxy.GetOpenListCompleted += (sender, e) => { open = e.Result; answered.Set(); };
      proxy.GetOpenListAsync("41100000000000202");
      // Waits at most ten seconds for the completed event, which may come on another thread, so
      // open is read only after the signal.
      Assert.True(answered.WaitOne(10000));
      Assert.Equal("PDF", open.Single().FileType);
    }

    [Fact]
    public void OldDownloadInvoiceProxy_ListsAndDownloads_BlockingAndAsBeginEnd()
    {
      Upload("41023", "1", "41100000000000203");
      ValneZo.B2B_Old.DownloadInvoiceProxy proxy = new ValneZo.B2B_Old.DownloadInvoiceProxy();
      proxy.RequestSoapContext.Security.Tokens.Add(new UsernameToken(User, Password, PasswordOption.SendPlainText));

      ValneZo.B2B_Old.Report[] open = proxy.GetOpenList("41100000000000203");
      // The server lists files in ordinal order of their paths, so 41023_1.pdf comes before
      // 41023_1.xml and the PDF group is first.
      Assert.Equal(new[] { "PDF", "RGXMLSIG" }, open.Select(r => r.FileType));

      // open[0] is the PDF group, so its DeliveryDate is today; EndGetPDF blocks until the reply
      // arrives and returns that day's PDF files.
      IAsyncResult call = proxy.BeginGetPDF("41100000000000203", open[0].DeliveryDate, null, null);
      Assert.Equal("%PDF-1.4 1", Encoding.ASCII.GetString(proxy.EndGetPDF(call).Single().Data));
      // Serving the PDF moved it to the archive, where GetPDFArchive finds it under today.
      Assert.Single(proxy.GetPDFArchive("41100000000000203", DateTime.Today));
    }

    /// <summary>
    /// A null code marks a country name that must be refused; a two-letter code is expected to pass
    /// through unchanged.
    /// </summary>
    [Theory]
    [InlineData("Schweiz", "CH")]
    [InlineData("FRANCE", "FR")]
    [InlineData("Deutschland", "DE")]
    [InlineData("IT", "IT")]
    [InlineData("Italia", null)]
    public void CresusInvoice_NormalizesCountryNames_KeepsCodes_AndRefusesUnknownNames(string country, string code)
    {
      string path = Invoice(NewFolder(), "41024", "1", "41100000000000204", country);
      var invoices = new System.Collections.Generic.List<ValneZo.B2B.Invoice>();

      if (code == null)
      {
        Assert.Equal("Invalid country specified in XML file : Italia", Assert.Throws<FormatException>(() => Client("41024").CreateCresusInvoice(invoices, path + ".xml")).Message);
        return;
      }

      Client("41024").CreateCresusInvoice(invoices, path + ".xml");
      // The newlines around the element make the check fail if the country text holds more than
      // the code.
      Assert.Contains("\n<Country>" + code + "</Country>\n", Encoding.UTF8.GetString(invoices.Single().Data));
    }

    [Fact]
    public void CresusInvoice_RefusesAnEmptyAccount_AndAnEnvelopeThatBreaksTheSchema()
    {
      string folder = NewFolder();
      string empty = Invoice(folder, "41024", "2", "");
      // Body "Bill" wraps the bill in a second Bill element, an envelope that the conversion must
      // reject as invalid.
      string broken = Invoice(folder, "41024", "3", "41100000000000204", body: "Bill");
      var invoices = new System.Collections.Generic.List<ValneZo.B2B.Invoice>();

      Assert.Equal("Missing EBillAccountID in XML file", Assert.Throws<FormatException>(() => Client("41024").CreateCresusInvoice(invoices, empty + ".xml")).Message);
      Assert.StartsWith("Invalid XML file, errors: ", Assert.Throws<FormatException>(() => Client("41024").CreateCresusInvoice(invoices, broken + ".xml")).Message);
      // Neither refused file may add an entry to the list.
      Assert.Empty(invoices);
    }

    /// <summary>
    /// The first file belongs to biller 41099, although the client is for 41025; the second has an
    /// extension the conversion does not accept.
    /// </summary>
    [Theory]
    [InlineData("41099_1.xml", "Invalid invoice file: biller ID mismatch")]
    [InlineData("41025_1.txt", "Invalid file type: TXT not supported")]
    public void NativeInvoice_RefusesAnotherBillersFile_AndOtherFileTypes(string name, string message)
    {
      string path = Path.Combine(NewFolder(), name);
      File.WriteAllText(path, "<Body />");

      Assert.Equal(message, Assert.Throws<ApplicationException>(() => Client("41025").CreateNativeInvoice(new System.Collections.ArrayList(), path)).Message);
    }
  }
}
