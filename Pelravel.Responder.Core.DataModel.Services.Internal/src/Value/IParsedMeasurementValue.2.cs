/*
 * A parsed measurement: an optional whole-number value and whether it is representable.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Util;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
    public interface IParsedMeasurementValue
    {
        long? Value { get; }

        bool IsRepresentable { get; }
    }
}
