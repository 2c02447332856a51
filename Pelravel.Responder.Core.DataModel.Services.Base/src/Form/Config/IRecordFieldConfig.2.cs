/*
 * Record field configuration that adds a grouping type and an optional master entity to the record
 * composite config.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IRecordFieldConfig : IRecordCompositeFieldConfig
{
    GroupingType GroupingType { get; }
    MasterEntity? MasterEntity { get; }
}
