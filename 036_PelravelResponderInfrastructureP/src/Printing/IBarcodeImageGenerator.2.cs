namespace Pelravel.Responder.Infrastructure.Platform.Printing;

public interface IBarcodeImageGenerator
{
    string ToHtmlImageContents(string barcode, string barcodeFormat);
    string ToRawBase64Png(string barcode, string barcodeFormat);
}
