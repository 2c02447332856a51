/*
 * Configures a record-bound composite field: it holds child configs together with the fields built
 * from them, an entity workflow and a list item type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Configuration for an IField
/// </summary>
public interface IRecordCompositeFieldConfig : ICompositeFieldConfig<IRecordBinding>
{
    IEnumerable<IFieldConfig> ChildConfigs { get; }
    IEnumerable<IInternalField> ChildFields { get; } // May have no children
    /// <summary>
    /// This is not null-annotated here, whereas IInternalCompositeField exposes its workflow as
    /// nullable.
    /// </summary>
    IInternalEntityWorkflow EntityWorkflow { get; }
    IListFieldItemType ItemType { get; }
}
