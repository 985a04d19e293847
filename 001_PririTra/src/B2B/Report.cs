/*
 * Builds a report from a service invoice report with ID, taking its delivery date, file type,
 * transaction ID and biller ID.
 */
using System;

using PririTra.ValneZo.B2B;

namespace PririTra {
	public partial class B2B {
	public partial class Report {
		public Report(ValneZo.B2B.InvoiceReportWithID report)
		{
			// The invoice source has no count, so -1 marks it as absent.
			this.count = -1;
			this.delivery_date = report.DeliveryDate;
			this.file_type = report.FileType;
			this.transactionId = report.TransactionID;
			this.billerId = report.BillerID;
		}
		
		// A report built from a delivery report leaves these null.
		private readonly string transactionId;
		private readonly string billerId;

		public string TransactionId
		{
			get { return transactionId; }
		}

		public string BillerId
		{
			get { return billerId; }
		}
	}
	}
}
