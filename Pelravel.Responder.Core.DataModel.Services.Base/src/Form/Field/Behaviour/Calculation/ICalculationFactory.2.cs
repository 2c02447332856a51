/*
 * Builds calculation behaviours, one from a calculated-value spec and one,
 * CreateHereAddressCalculationBehaviour, with no spec at all.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Calculation;

public interface ICalculationFactory
{
    ICalculationBehaviour CreateCalculationBehaviour(ICalculatedValueSpec calculation);

    ICalculationBehaviour CreateHereAddressCalculationBehaviour();
}
