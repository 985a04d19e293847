using System;

using PririTra.ValneZo.B2B;

namespace PririTra.B2B {
	public class Report {
		/// <summary>
		/// Built from a delivery report, so TransactionId and BillerId stay null here.
		/// </summary>
		public Report(ValneZo.B2B.Report report){
			this.count = report.Count;
			this.deliveryDate = report.DeliveryDate;
			this.fileType = report.FileType;
		}

		public Report(ValneZo.B2B.InvoiceReportWithID report)
		{
			// Invoice reports carry no count, so -1 marks its absence; check before summing Count.
			this.count = -1;
			this.deliveryDate = report.DeliveryDate;
			this.fileType = report.FileType;
			this.transactionId = report.TransactionID;
			this.billerId = report.BillerID;
		}
		
		private readonly int count;
		private readonly DateTime deliveryDate;
		private readonly string fileType;
		private readonly string transactionId;
		private readonly string billerId;
		
		public int Count {
			get { return count; }
		}


		public string TransactionId
		{
			get { return transactionId; }
		}

		public string BillerId
		{
			get { return billerId; }
		}

		public DateTime DeliveryDate {
			get { return deliveryDate; }
		}

		public string FileType {
			get { return fileType; }
		}
	}
}
