/*
 * Describes the outcome of setting up barcode scanning: success and video support.
 */
namespace Pelravel.Responder.Core.Media.Capture.Barcode;

public interface IBarcodeInitializationResult
{
    bool Success { get; }
    bool SupportsVideo { get; }
}
