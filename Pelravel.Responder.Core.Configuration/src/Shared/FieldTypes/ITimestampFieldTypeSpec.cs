/*
 * Timestamp field spec with a proximity setting. Its bounds are held as optional strings, not
 * timestamp values.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface ITimestampFieldTypeSpec : IFieldTypeSpec
    {
        TimestampFieldTypeProximity Proximity { get; }
        string? MinValue { get; }
        string? MaxValue { get; }
    }
}
