/*
 * Base contract for unit transaction values, each of which exposes the affected unit.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitTransactionValue
    {
        ICadUnit Unit { get; }
    }
}
