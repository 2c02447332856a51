/*
 * A behaviour that calculates a primitive field's value (BaseCalculationBehaviour and the
 * calculations the ICalculationFactory makes); the field config holds one and the field activates it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface ICalculationBehaviour : IBehaviour<IInternalPrimitiveField>
{
}
