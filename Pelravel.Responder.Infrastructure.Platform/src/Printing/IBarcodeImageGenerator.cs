/*
 * Renders a barcode value in a named format either as HTML image content or as a raw Base64 PNG
 * string.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IBarcodeImageGenerator
{
    string ToHtmlImageContents(string barcode, string barcodeFormat);
    string ToRawBase64Png(string barcode, string barcodeFormat);
}
