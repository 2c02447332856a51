/*
 * Base for unit transaction values, giving the unit that is acted on.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitTransactionValue
{
    ICadUnit Unit { get; }
}
