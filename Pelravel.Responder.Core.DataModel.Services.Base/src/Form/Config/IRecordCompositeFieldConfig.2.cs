/*
 * Configuration for a composite field bound through an IRecordBinding, exposing its child field
 * configurations and its child fields as sequences, plus an optional entity workflow.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IRecordCompositeFieldConfig : ICompositeFieldConfig<IRecordBinding>
{
    IEnumerable<IFieldConfig> ChildConfigs { get; }
    IEnumerable<IInternalField> ChildFields { get; }
    IInternalEntityWorkflow? EntityWorkflow { get;  }
}
