/*
 * How starting a scanner went: whether it is detecting, and whether it has a camera to preview.
 */
using Pelravel.Responder.Core.Media.Capture.Barcode;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;

public record BarcodeInitializationResult(bool Success, bool SupportsVideo) : IBarcodeInitializationResult;
