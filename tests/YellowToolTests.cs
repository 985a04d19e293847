/*
 * Runs the command-line tool's commands against the shared e-bill fixture and checks what they
 * print, log and leave on disk. Tests build invoices in a fresh folder, call Run with a command
 * name, the fixture's user and password and arguments, then read back log files, result files or
 * the fixture's data folder under payers, account, new and today's date. Because the collection
 * attribute gives all tests one fixture instance, most tests use their own biller and account
 * numbers so their uploads don't show up in each other's lists.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static PririTra.Tests.EbillFixture;

namespace PririTra.Tests
{
  [Collection("ebill")]
  public class YellowToolTests
  {
    private readonly EbillFixture ebill;

    public YellowToolTests(EbillFixture ebill)
    {
      this.ebill = ebill;
    }

    [Fact]
    public void YbUpload_WrapsNormalizesAndUploadsEachInvoice_AndLogsIt()
    {
      string path = Invoice(NewFolder(), "41101000000000001", "0000000001", "41100000000000101");

      // A successful yb-upload prints nothing, so any output at all fails this check.
      Assert.Equal("", Run("yb-upload", User, Password, path));

      // The log beside the invoice gets one CRLF-ended line per invoice: the invoice number and 1
      // for an accepted upload.
      Assert.Equal("0000000001;1\r\n", File.ReadAllText(path + ".log"));
      // The stored copy sits under the payer's account and today's folder and is named by biller
      // number and invoice number.
      string sent = File.ReadAllText(Path.Combine(ebill.Data, "payers", "41100000000000101", "new", Today, "41101000000000001_0000000001.xml"));
      // The upload is wrapped in an Envelope behind a UTF-8 declaration, and a Country element is
      // added.
      Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Envelope", sent);
      Assert.Contains("<Country>CH</Country>", sent);
    }

    [Fact]
    public void YbUpload_LogsZeroForInvoicesThatTheServerRefusesOrThatAreMisnamed()
    {
      string folder = NewFolder();
      string good = Invoice(folder, "41101000000000002", "0000000001", "41100000000000102");
      string refused = Invoice(folder, "41101000000000002", "000000000B", "41100000000000102");
      // Overwriting the second invoice's XML and PDF with content the server rejects makes its log
      // line end in 0, while the good one in the same run still logs 1.
      File.WriteAllText(refused + ".xml", "<Body><Bill /></Body>");
      File.WriteAllText(refused + ".pdf", "not a PDF");

      Run("yb-upload", User, Password, good, refused);

      Assert.Equal("0000000001;1\r\n", File.ReadAllText(good + ".log"));
      Assert.Equal("000000000B;0\r\n", File.ReadAllText(refused + ".log"));

      // An 11-digit invoice number, one digit longer than the others, is reported as an invalid
      // file name and still logged with 0.
      string misnamed = Invoice(folder, "41101000000000002", "00000000033", "41100000000000102");
      Assert.Contains("Invalid file name: 41101000000000002_00000000033", Run("yb-upload", User, Password, misnamed));
      Assert.Equal("00000000033;0\r\n", File.ReadAllText(misnamed + ".log"));
    }

    [Fact]
    public void Upload_SendsNativeFiles_AndPrintsTheRefusedOnes()
    {
      string folder = NewFolder();
      string path = Invoice(folder, "41010", "1", "41100000000000103");
      // An empty payer account makes the server refuse this invoice, which is printed in the
      // failed list with an upper-case extension.
      string empty = Invoice(folder, "41010", "2", "");

      string printed = Run("upload", User, Password, "41010", path + ".xml", path + ".pdf", empty + ".xml");

      // Carriage returns are stripped so the check doesn't depend on the platform's line endings.
      Assert.Equal("Error: 1 failed invoice(s):\n  41010_2.XML\nDone, 'upload'.\n", printed.Replace("\r", ""));
      Assert.Equal(File.ReadAllBytes(path + ".pdf"), File.ReadAllBytes(Path.Combine(ebill.Data, "payers", "41100000000000103", "new", Today, "41010_1.pdf")));
    }

    [Fact]
    public void GetPayerList_WritesADeliveryLinePerFileType_AndTheArchiveFlagChoosesTheList()
    {
      Upload("41011", "1", "41100000000000104");
      string result = Path.Combine(NewFolder(), "result.txt");

      Assert.Equal("Done, 'getpayerlist'.", Run("getpayerlist", User, Password, "41100000000000104", result).Trim());
      // Each file type of a delivery gets its own line of date, file count and type, with RGXMLSIG
      // for the XML.
      Assert.Equal(new[] { Today + ";1;PDF", Today + ";1;RGXMLSIG" }, File.ReadAllLines(result));

      // The archive flag reads the other list, which holds nothing here because the delivery was
      // only listed.
      Run("getpayerlist-archive", User, Password, "41100000000000104", result);
      Assert.Empty(File.ReadAllLines(result));
    }

    [Fact]
    public void GetAllPayerInvoices_SavesEachDeliveredFile_ThenFindsThemInTheArchive()
    {
      Upload("41012", "1", "41100000000000105");
      string folder = NewFolder();
      string result = Path.Combine(folder, "result.txt");

      Run("getallpayerinvoices", User, Password, "41100000000000105", result, folder);

      // Each result line holds the date, the file type and the path where the file was saved.
      string[] expected = { Today + ";PDF;" + Path.Combine(folder, "41012_1.pdf"), Today + ";RGXMLSIG;" + Path.Combine(folder, "41012_1.xml") };
      Assert.Equal(expected, File.ReadAllLines(result));
      Assert.Equal("%PDF-1.4 1", File.ReadAllText(Path.Combine(folder, "41012_1.pdf")));
      Assert.Contains("<EBillAccountID>41100000000000105</EBillAccountID>", File.ReadAllText(Path.Combine(folder, "41012_1.xml")));

      Run("getallpayerinvoices-archive", User, Password, "41100000000000105", result, folder);
      // After the download, the same files are reported from the archive with identical lines.
      Assert.Equal(expected, File.ReadAllLines(result));
    }

    [Fact]
    public void GetInvoiceList_PrintsNewDeliveries_AndArchivedOnesWithTheirFiles()
    {
      Upload("41013", "1", "41100000000000106");
      string date = DateTime.Today.ToShortDateString();

      Assert.Contains(date + ", 1 files, XML format, *** new ***", Run("getinvoicelist", User, Password, "41013"));

      // Fetching the delivery directly returns its two files and takes it out of the new list, so
      // the next listing shows it without the new mark and lists its file names.
      Assert.Equal(2, Client("41013").GetInvoice("41013", DateTime.Today, false).Length);
      string printed = Run("getinvoicelist", User, Password, "41013");
      Assert.DoesNotContain("*** new ***", printed);
      Assert.EndsWith(date + ", 1 files, XML format\n--> 41013_1.pdf\n--> 41013_1.xml\nDone, 'getinvoicelist'.\n", printed.Replace("\r", ""));
    }

    [Fact]
    public void GetProcessProtocolList_PrintsNewProtocols_AndArchivedOnesWithTheirFiles()
    {
      Upload("41014", "1", "41100000000000107");
      string date = DateTime.Today.ToShortDateString();

      Assert.Contains(date + ", XML format, *** new ***", Run("getprocessprotocollist", User, Password, "41014"));

      // Single also asserts that the upload produced exactly one protocol.
      B2B.DownloadFile protocol = Client("41014").GetProcessProtocol("41014", DateTime.Today, false).Single();
      Assert.Contains("<TransactionID>1</TransactionID><FileType>PDF</FileType><Processed>true</Processed>", System.Text.Encoding.UTF8.GetString(protocol.Data));
      string printed = Run("getprocessprotocollist", User, Password, "41014");
      Assert.DoesNotContain("*** new ***", printed);
      Assert.Contains(date + ", XML format\n--> " + protocol.FileName + "\n", printed.Replace("\r", ""));
    }

    [Fact]
    public void AWrongPassword_EndsInTheServersError()
    {
      string result = Path.Combine(NewFolder(), "result.txt");

      // The server's SoapException reaches the caller of Run rather than being turned into printed
      // output.
      Exception error = Assert.ThrowsAny<System.Web.Services.Protocols.SoapException>(() => Run("getpayerlist", User, "wrong", "41100000000000104", result));
      Assert.Contains("could not be authenticated", error.Message);
    }
  }
}
