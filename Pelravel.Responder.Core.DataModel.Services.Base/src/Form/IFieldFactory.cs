/*
 * Builds runtime fields either straight from a spec or from an already built config, and the
 * primitive-producing overloads return IInternalPrimitiveField.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IFieldFactory
{
    /// <summary>
    /// The compiler picks among these overloads by the argument's declared type, not its runtime
    /// type.
    /// </summary>
    IInternalField CreateField(IFieldSpec spec);
    IInternalPrimitiveField CreateField(IPrimitiveProducingFieldSpec spec);
    IInternalField CreateField(IFieldConfig config);
    IInternalPrimitiveField CreateField(IPrimitiveProducingFieldConfig config);
    IReadOnlyCollection<IInternalField> CreateFields(IEnumerable<IFieldConfig> configs);
    IReadOnlyCollection<IInternalPrimitiveField> CreateFields(IEnumerable<IPrimitiveProducingFieldConfig> configs);
}
