/*
 * Builds an image data URI for a subject's snapshot attachment at a given index. Call
 * ParseSnapshot first: it finds the attachment whose Id is "snapshot:" plus the index, then stores
 * its content type and Base64-encoded bytes and sets HasSnapshot. Until then, Render returns the
 * fallback logo.
 */
using Telvonex.Aiv.Windows.Facades;

using System;
using System.Globalization;
using System.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects {
	public class Snapshot {

		private readonly Facades.Subject subject;
		private readonly int index;

		public Snapshot(Facades.Subject subject, int index) {
			this.subject = subject;
			this.index = index;
		}

		public virtual String Render {
			get {
				if (HasSnapshot) {
					// Data is base64, so the URI is marked ";base64" unless DataType already
					// ends with it.
					var type = (DataType != null && DataType.EndsWith(";base64", StringComparison.OrdinalIgnoreCase)) ? DataType : DataType + ";base64";
					// With DataType "image/png", this returns "data:image/png;base64," followed by
					// the data.
					return "data:" + type + "," + Data;
				}
				return new MoonshineLogo().Base64;
			}
		}

		public Boolean HasSnapshot { get; private set; }
		public String DataType { get; set; }
		public String Data { get; set; }

		public void ParseSnapshot() {
			try {
				var binaryData = subject?.Attachment?.FirstOrDefault(a => a != null && a.Id == ("snapshot:" + index.ToString (CultureInfo.CurrentCulture)));
				if (binaryData != null) {
					this.DataType = binaryData.ContentType;
					this.Data = Convert.ToBase64String (binaryData.Data);
					this.HasSnapshot = true;
				} else {
					this.HasSnapshot = false;
				}
			} catch (InvalidOperationException) {
				this.HasSnapshot = false;
			} catch (System.Exception e) when (ExceptionExtensions.IsNotFatal(e)) {
				this.HasSnapshot = false;
			}
		}
	}
}
