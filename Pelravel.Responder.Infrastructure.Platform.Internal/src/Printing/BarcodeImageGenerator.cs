/*
 * Turns text into a barcode image and returns it as base64 PNG, either raw or wrapped as an HTML
 * data URI. The format name is mapped to a ZXing format, the text is drawn onto a bitmap, and the
 * bitmap is saved as PNG into memory before encoding.
 */
using System.IO;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using ZXing;
using ZXing.Windows.Compatibility;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing;

public class BarcodeImageGenerator : IBarcodeImageGenerator
{
    public string ToHtmlImageContents(string barcode, string barcodeFormat)
    {
        var base64String = ToRawBase64Png(barcode, barcodeFormat);
        return "data:image/png;base64," + base64String;
    }

    public string ToRawBase64Png(string barcode, string barcodeFormat)
    {
        var writer = new BarcodeWriter { Format = ToZXingFormat(barcodeFormat) };
        using var bitmap = writer.WriteAsBitmap(barcode);

        return ToBase64Png(bitmap);
    }

    private string ToBase64Png(global::System.Drawing.Bitmap bitmap)
    {
        using var memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, global::System.Drawing.Imaging.ImageFormat.Png);

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    /// <summary>
    /// Only "code39" is accepted; any other value, null included, falls to the discard arm and
    /// throws ArgumentException.
    /// </summary>
    private BarcodeFormat ToZXingFormat(string format) => format switch
    {
        "code39" => BarcodeFormat.CODE_39,
        _ => throw new ArgumentException("Invalid argument for BarcodeFormat, received=" + format),
    };
}
