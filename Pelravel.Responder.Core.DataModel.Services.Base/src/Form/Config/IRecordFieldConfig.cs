/*
 * Adds a GroupingType to the record composite field config.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Configuration for an IField
/// </summary>
public interface IRecordFieldConfig : IRecordCompositeFieldConfig
{
    GroupingType GroupingType { get; }
}
