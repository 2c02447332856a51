/*
 * Measurement field spec whose Variant is read-only, while MinValue and MaxValue are settable and
 * may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface IMeasurementFieldTypeSpec : IFieldTypeSpec
{
    MeasurementFieldTypeVariant Variant { get; }

    int? MinValue { get; set; }
    int? MaxValue { get; set; }
}
