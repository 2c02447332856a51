/*
 * A read barcode: its data as text and the name of its symbology.
 */
using Pelravel.Responder.Core.Media.Capture.Barcode;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;

public record BarcodeResult(string Text, string Format) : IBarcodeResult;
