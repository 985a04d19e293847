using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using PririTra;
using Xunit;

namespace PririTra.Tests
{
  /// <summary>
  /// Starts the stand-in e-bill server on the port that the settings name, on a new data folder.
  /// </summary>
  public sealed class EbillFixture : IDisposable
  {
    public const string User = "user";
    public const string Password = "secret";
    public static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
    public readonly string Data = NewFolder();
    private readonly EbillServer.Server server;

    public EbillFixture()
    {
      // Mono's settings provider finds no entry assembly in the test host, so the settings of the
      // test's config file are handed to the library's Settings here.
      ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(B2B).Assembly.GetType("PririTra.Properties.Settings").GetProperty("Default").GetValue(null);
      foreach (SettingElement setting in ((ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/PririTra.Properties.Settings")).Settings)
      {
        settings[setting.Name] = setting.Value.ValueXml.InnerText;
      }

      int port = new Uri((string)settings["UploadServiceDestination"]).Port;
      server = new EbillServer.Server(port, Data, User, Password);
      new Thread(server.Run) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
      server.Stop();
    }

    public static string NewFolder()
    {
      return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ebill-test-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    public static B2B Client(string billerId)
    {
      return new B2B { UserName = User, Password = Password, BillerID = billerId };
    }

    /// <summary>
    /// Runs YellowTool's Main with Enter waiting on its input, and returns what it printed.
    /// </summary>
    public static string Run(params string[] args)
    {
      TextReader input = Console.In;
      TextWriter output = Console.Out;
      StringWriter printed = new StringWriter();
      Console.SetIn(new StringReader("\n"));
      Console.SetOut(printed);

      try
      {
        Assembly.Load("YellowTool").GetType("YellowTool.Application")
          .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
      }
      catch (TargetInvocationException e)
      {
        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
      }
      finally
      {
        Console.SetIn(input);
        Console.SetOut(output);
      }

      return printed.ToString();
    }

    /// <summary>
    /// Writes BILLERID_ID.xml, the body of an invoice for the account, and BILLERID_ID.pdf; returns the
    /// path without its extension.
    /// </summary>
    public static string Invoice(string folder, string billerId, string id, string account, string country = "Suisse", string body = "Body")
    {
      string path = Path.Combine(folder, billerId + "_" + id);
      File.WriteAllText(path + ".xml", "<" + body + ">\n  <Bill>\n    <EBillAccountID>" + account + "</EBillAccountID>\n    <Country>" + country + "</Country>\n  </Bill>\n</" + body + ">\n");
      File.WriteAllText(path + ".pdf", "%PDF-1.4 " + id);
      return path;
    }

    /// <summary>
    /// Uploads one invoice's native XML and PDF for the account through the library.
    /// </summary>
    public static string[] Upload(string billerId, string id, string account)
    {
      B2B b2b = Client(billerId);
      string path = Invoice(NewFolder(), billerId, id, account);
      return b2b.UploadInvoice(b2b.CreateNativeInvoiceList(path + ".xml", path + ".pdf"));
    }
  }

  [CollectionDefinition("ebill")]
  public class EbillCollection : ICollectionFixture<EbillFixture>
  {
  }
}
