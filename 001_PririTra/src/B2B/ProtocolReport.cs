/*
 * Takes a service protocol report's creation date and file type at construction and exposes them
 * through getter-only properties.
 */
using System;

namespace PririTra.B2B {
	public class ProtocolReport {
		public ProtocolReport(ValneZo.B2B.ProtocolReport report){
			this.creation_date = report.CreateDate;
			this.file_type = report.FileType;
		}
		
		private DateTime creation_date;
		private string file_type;


		public  DateTime CreationDate {
			get { return this.creation_date; }
		}

		public string FileType {
			get { return this.file_type; }
		}
	}
}
