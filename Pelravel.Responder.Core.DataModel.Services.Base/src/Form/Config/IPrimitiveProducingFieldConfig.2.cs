/*
 * Configuration for a field that produces a primitive value, with an optional calculation
 * behaviour that can be set after creation.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IPrimitiveProducingFieldConfig : IFieldConfig
{
    ICalculationBehaviour? CalculatedValueBehaviour { get; set; }
}
