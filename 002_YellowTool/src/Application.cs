/*
 * Runs one command-line operation against the B2B object. args[0] picks the mode, args[1] and
 * args[2] are the user name and password, and the later arguments mean different things in each
 * mode. The two upload modes turn file paths into invoice objects, send them in one UploadInvoice
 * call and report the failed names, either as per-file .log files or on the console. The list and
 * download modes query reports by biller ID and write them to a result file or to the console.
 * Downloaded files are saved through CombineInFolder, which rejects names that resolve outside the
 * target folder. Except for a yb-upload with invoice arguments, every run ends by printing a done
 * line and waiting for Enter.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using PririTra;

namespace YellowTool
{
	class Application
	{
		/// <summary>
		/// Main reads args[0] to args[2] before testing the mode, so fewer than three arguments
		/// throws IndexOutOfRangeException. Only the yb-upload branch has a catch.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			B2B b2b = new B2B();

			string mode = args[0];

			b2b.UserName = args[1];
			b2b.Password = args[2];

			if (mode == "yb-upload" && args.Length > 3)
			{
				// Starts with every invoice path. The two filter passes below shrink it to the
				// paths matched by the returned names, and that decides the 0 or 1 written to each
				// .log file.
				ArrayList invoices = new ArrayList();
				System.Collections.Generic.List<PririTra.ValneZo.B2B.Invoice> formattedInvoices = new System.Collections.Generic.List<PririTra.ValneZo.B2B.Invoice>();
				for (int i = 3; i < args.Length; i++)
					invoices.Add(args[i]);

				try
				{
					for (int i = 3; i < args.Length; i++)
					{
						string invoicePath = args[i];
						string fileName = Path.GetFileName(invoicePath);

						// Expects a 28-character name: 17 characters, an underscore, then 10
						// characters. A shorter name makes Substring throw. A longer name, or one
						// without '_' at index 17, fails the rebuild check. Both cases end in the
						// catch below.
						string billerID = fileName.Substring(0, 17);
						string invoiceID = fileName.Substring(18, 10);

						if (billerID + "_" + invoiceID != fileName)
							throw new ApplicationException(string.Format("Invalid file name: {0}", fileName));

						// Only the first file's 17-character prefix is used, so later files with a
						// different prefix do not change the biller.
						if (b2b.BillerID == null)
							b2b.BillerID = billerID;

						// Each path stands for a pair: its .xml and its .pdf are both added to one
						// list, which is uploaded in a single call.
						b2b.CreateCresusInvoice(formattedInvoices, invoicePath + ".xml");
						b2b.CreateCresusInvoice(formattedInvoices, invoicePath + ".pdf");
					}
					string[] failedFileNames = b2b.UploadInvoice(formattedInvoices);

					// Keeps only the paths whose ".xml" name ends with a returned file name,
					// whatever the case of either.
					for (int i = 0; i < invoices.Count; )
					{
						string invoiceFileName = (string)invoices[i] + ".xml";
						bool found = false;
						for (int j = 0; j < failedFileNames.Length; j++)
							if (invoiceFileName.EndsWith(failedFileNames[j], StringComparison.OrdinalIgnoreCase))
							{
								found = true;
								break;
							}
						if (found)
							i++;
						else
							invoices.RemoveAt(i);
					}

					// Runs on the list already filtered by the .xml pass. A path survives only
					// when both its .xml and its .pdf names end with a returned name. For example,
					// if only a path's .xml is returned, that path is removed here.
					for (int i = 0; i < invoices.Count; )
					{
						string invoiceFileName = (string)invoices[i] + ".pdf";
						bool found = false;
						for (int j = 0; j < failedFileNames.Length; j++)
							if (invoiceFileName.EndsWith(failedFileNames[j], StringComparison.OrdinalIgnoreCase))
							{
								found = true;
								break;
							}
						if (found)
							i++;
						else
							invoices.RemoveAt(i);
					}
				}
				catch (Exception e)
				{
					Console.Out.WriteLine(e.Message);
				}
				finally
				{
					// Runs even after an error. Each line holds the second '_'-separated part of
					// the file name and a flag: 0 for a path still in the list, 1 otherwise. If
					// the try failed before the filter passes, the list still holds every path, so
					// every log gets 0.
					for (int i = 3; i < args.Length; i++)
					{
						string invoicePath = args[i];
						string resultFileName = invoicePath + ".log";

						// Overwrites any earlier .log, written in ISO-8859-1.
						using (StreamWriter resultWriter = new StreamWriter(resultFileName, false, Encoding.GetEncoding("iso-8859-1")))
							if (invoices.Contains(invoicePath))
							{
								resultWriter.Write("{0}", Path.GetFileName(invoicePath).Split('_')[1]);
								resultWriter.Write(";");
								resultWriter.Write("0\r\n");
							}
							else
							{
								resultWriter.Write("{0}", Path.GetFileName(invoicePath).Split('_')[1]);
								resultWriter.Write(";");
								resultWriter.Write("1\r\n");
							}
					}
				}
				// Returns without the done message and the ReadLine wait that the other modes end
				// with.
				return;
			}
			else if (mode == "upload")
			{
				ArrayList invoices = new ArrayList();

				// In this mode the biller ID comes explicitly from args[3], and invoice paths
				// start at args[4].
				b2b.BillerID = args[3];
				for (int i = 4; i < args.Length; i++)
					b2b.CreateNativeInvoice(invoices, args[i]);
				// The returned array names the failed invoices. An empty array prints nothing.
				string[] failedInvoicePaths = b2b.UploadInvoice(invoices);
				if (failedInvoicePaths.Length > 0)
				{
					System.Console.Out.WriteLine("Error: {0} failed invoice(s):", failedInvoicePaths.Length);
					foreach (string fileName in failedInvoicePaths)
						System.Console.Out.WriteLine("  {0}", fileName);
				}
			}
			else if (mode == "getpayerlist" || mode == "getpayerlist-archive")
			{
				b2b.BillerID = args[3];
				// Passes true for the -archive variant of the mode.
				bool returnArchive = mode.EndsWith("-archive");

				string eBillAccountID = b2b.BillerID;
				string resultFileName = args[4];

				using (StreamWriter resultWriter = new StreamWriter(resultFileName, false, Encoding.GetEncoding("iso-8859-1")))
				{
					B2B.Report[] reports = b2b.GetPayerList(eBillAccountID, returnArchive);
					foreach (B2B.Report r in reports)
					{
						int day = r.DeliveryDate.Day;
						int month = r.DeliveryDate.Month;
						int year = r.DeliveryDate.Year;

						// Writes one line per report: the date as year-month-day with zero padding
						// (day 7 becomes "07"), then the count and the file type, separated by
						// ';'.
						resultWriter.WriteLine(
							"{2}-{1}-{0};{3};{4}",
							day.ToString("00"),
							month.ToString("00"),
							year.ToString("0000"),
							r.Count,
							r.FileType);
					}
				}
			}
			else if (mode == "getallpayerinvoices" || mode == "getallpayerinvoices-archive")
			{
				b2b.BillerID = args[3];
				bool returnArchive = mode.EndsWith("-archive");
				string eBillAccountID = b2b.BillerID;
				string resultFileName = args[4];
				string invoicePath = args[5];

				using (StreamWriter resultWriter = new StreamWriter(resultFileName, false, Encoding.GetEncoding("iso-8859-1")))
				{
					B2B.Report[] reports = b2b.GetPayerList(eBillAccountID, returnArchive);
					foreach (B2B.Report r in reports)
					{
						int day = r.DeliveryDate.Day;
						int month = r.DeliveryDate.Month;
						int year = r.DeliveryDate.Year;

						// Only reports of type RGXMLSIG or PDF are downloaded. Any other type is
						// skipped and writes no line.
						if (r.FileType == "RGXMLSIG")
						{
							B2B.DownloadFile[] files = b2b.GetPayerInvoices(eBillAccountID, r.DeliveryDate, returnArchive);
							foreach (B2B.DownloadFile f in files)
							{
								// Throws if the returned file name resolves outside invoicePath.
								// That ends the whole mode with the result file only partly
								// written.
								string targetPath = CombineInFolder(invoicePath, f.FileName);

								resultWriter.WriteLine(
									"{2}-{1}-{0};{3};{4}",
									day.ToString("00"),
									month.ToString("00"),
									year.ToString("0000"),
									r.FileType,
									targetPath);

								// The result line is already written before the file is saved.
								// FileMode.Create overwrites an existing file of the same name.
								using (FileStream file = new FileStream(targetPath, FileMode.Create))
								using (BinaryWriter writer = new BinaryWriter(file))
								{
									writer.Write(f.Data);
								}
							}
						}

						if (r.FileType == "PDF")
						{
							B2B.DownloadFile[] files = b2b.GetPayerPDFs(eBillAccountID, r.DeliveryDate, returnArchive);
							foreach (B2B.DownloadFile f in files)
							{
								string targetPath = CombineInFolder(invoicePath, f.FileName);

								resultWriter.WriteLine(
									"{2}-{1}-{0};{3};{4}",
									day.ToString("00"),
									month.ToString("00"),
									year.ToString("0000"),
									r.FileType,
									targetPath);

								using (FileStream file = new FileStream(targetPath, FileMode.Create))
								using (BinaryWriter writer = new BinaryWriter(file))
								{
									writer.Write(f.Data);
								}
							}
						}
					}
				}
			}
			else if (mode == "getinvoicelist")
			{
				b2b.BillerID = args[3];
				B2B.Report[] reports;

				reports = b2b.GetInvoiceList(b2b.BillerID, false);
				foreach (B2B.Report r in reports)
				{
					Console.Out.WriteLine("{0}, {1} files, {2} format, *** new ***", r.DeliveryDate.ToShortDateString(), r.Count, r.FileType);
					// For current reports, file names are listed only when a report holds more
					// than ten files. Archived reports below always list theirs.
					if (r.Count > 10)
					{
						B2B.DownloadFile[] files = b2b.GetInvoice(b2b.BillerID, r.DeliveryDate, false);
						foreach (B2B.DownloadFile file in files)
							Console.Out.WriteLine("--> {0}", file.FileName);
					}
				}

				reports = b2b.GetInvoiceList(b2b.BillerID, true);
				foreach (B2B.Report r in reports)
				{
					Console.Out.WriteLine("{0}, {1} files, {2} format", r.DeliveryDate.ToShortDateString(), r.Count, r.FileType);
					B2B.DownloadFile[] files = b2b.GetInvoice(b2b.BillerID, r.DeliveryDate, true);
					foreach (B2B.DownloadFile file in files)
						Console.Out.WriteLine("--> {0}", file.FileName);
				}
			}
			else if (mode == "getprocessprotocollist")
			{
				b2b.BillerID = args[3];
				B2B.ProtocolReport[] reports;

				// Current protocols are listed only by date and type. File names are fetched for
				// the archived ones alone.
				reports = b2b.GetProcessProtocolList(b2b.BillerID, false);
				foreach (B2B.ProtocolReport r in reports)
				{
					Console.Out.WriteLine("{0}, {1} format, *** new ***", r.CreationDate.ToShortDateString(), r.FileType);
				}

				reports = b2b.GetProcessProtocolList(b2b.BillerID, true);
				foreach (B2B.ProtocolReport r in reports)
				{
					Console.Out.WriteLine("{0}, {1} format", r.CreationDate.ToShortDateString(), r.FileType);
					B2B.DownloadFile[] files = b2b.GetProcessProtocol(b2b.BillerID, r.CreationDate, true);
					foreach (B2B.DownloadFile file in files)
						Console.Out.WriteLine("--> {0}", file.FileName);
				}
			}
			Console.Out.WriteLine("Done, '{0}'.", mode);
			Console.ReadLine();
		}

		/// <summary>
		/// Resolves the folder and the combined path to full form, so '..' segments are collapsed
		/// before the check. The trailing separator on the prefix stops a folder "out" from
		/// accepting "outside/x", and the comparison ignores case. For example, "..\a.pdf" resolves
		/// to the parent folder, fails StartsWith and throws. A rooted fileName replaces the folder
		/// in Path.Combine and is rejected the same way. The returned path is the plain, unresolved
		/// combination.
		/// </summary>
		private static string CombineInFolder(string folder, string fileName)
		{
			string folderFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			string prefix = folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folderFull : folderFull + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(Path.Combine(folderFull, fileName));
			if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				throw new ApplicationException(string.Format("Invalid file name: {0}", fileName));
			return Path.Combine(folder, fileName);
		}
	}
}
