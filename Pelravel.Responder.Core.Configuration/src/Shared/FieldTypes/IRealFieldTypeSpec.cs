/*
 * Real-number field spec with both plain and exclusive bounds. All of them are nullable, so either
 * kind, both or neither may be set, alongside an optional Default.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface IRealFieldTypeSpec : IFieldTypeSpec
    {
        RealFieldTypeCategory Category { get; }
        RealFieldTypeUnit? Unit { get; }
        double? MinValue { get; }
        double? MaxValue { get; }
        double? ExclusiveMinValue { get; }
        double? ExclusiveMaxValue { get; }
        double? Default { get; }
    }
}
