/*
 * Exposes one barcode's text and its format, both as strings.
 */
namespace Pelravel.Responder.Core.Media.Capture.Barcode;

public interface IBarcodeResult
{
    string Text { get; }
    string Format { get; }
}
