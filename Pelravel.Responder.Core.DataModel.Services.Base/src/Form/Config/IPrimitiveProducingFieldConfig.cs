/*
 * Config for fields that produce a primitive value; the calculation behaviour has a setter, so it
 * can be assigned after construction.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Configuration for an IField
/// </summary>
public interface IPrimitiveProducingFieldConfig : IFieldConfig
{
    ICalculationBehaviour CalculatedValueBehaviour { get; set; }
}
