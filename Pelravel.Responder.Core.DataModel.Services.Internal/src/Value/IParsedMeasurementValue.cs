/*
 * Result of parsing a measurement: an optional whole-number value and whether that value is
 * representable.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;

public interface IParsedMeasurementValue
{
    long? Value { get; }
    bool IsRepresentable { get; }
}
