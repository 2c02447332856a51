/*
 * Encodes text as a Code 39 barcode with ZXing, draws it onto a bitmap, saves that bitmap as PNG
 * into memory and returns the bytes as base64, either raw or prefixed as an HTML data URI.
 */
using Pelravel.Responder.Infrastructure.Platform.Printing;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;
using ZXing.Windows.Compatibility;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing
{
	public class BarcodeImageGenerator: IBarcodeImageGenerator
	{
		public string ToHtmlImageContents(string barcode, string barcodeFormat)
		{
			var base64 = ToRawBase64Png(barcode, barcodeFormat);

			return "data:image/png;base64," + base64;
		}

		public string ToRawBase64Png(string barcode, string barcodeFormat)
		{

			var writer = new BarcodeWriter
			{
				Format = ToZXingFormat(barcodeFormat)
			};

			// The bitmap is disposed when the method returns, after its PNG bytes have been copied
			// out.
			using var bitmap = writer.WriteAsBitmap(barcode);

			return ToBase64Png(bitmap);
		}

		private string ToBase64Png(Bitmap bitmap)
		{
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, ImageFormat.Png);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// Only the exact string "code39" matches; anything else throws before a bitmap exists.
		/// </summary>
		private BarcodeFormat ToZXingFormat(string format)
		{
			return format switch
			{
				"code39" => BarcodeFormat.CODE_39,
				_        => throw new ArgumentException("Invalid argument for BarcodeFormat, received=" + format)
			};
		}
	}
}
