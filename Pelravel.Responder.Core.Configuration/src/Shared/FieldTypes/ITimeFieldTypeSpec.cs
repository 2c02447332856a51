/*
 * Time field spec with a proximity setting. Its bounds are optional strings rather than time
 * values.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface ITimeFieldTypeSpec : IFieldTypeSpec
    {
        TimeFieldTypeProximity Proximity { get; }
        string? MinValue { get; }
        string? MaxValue { get; }
    }
}
