/*
 * Wraps a service download record read-only, keeping its byte array reference and file name from
 * construction.
 */
using PririTra.ValneZo.B2B;

namespace PririTra.B2B {
	public sealed class DownloadFile {
		private readonly byte[] data;
		private readonly string fileName;
		
		public DownloadFile(ValneZo.B2B.DownloadFile file) {
			this.data = file.Data;
			this.fileName = file.Filename;
		}

		/// <summary>
		/// Returns the source's array itself, so callers can alter its bytes.
		/// </summary>
		public byte[] Data {
			get { return data; }
		}

		public string FileName {
			get { return fileName; }
		}
	}
}
