/*
 * Base for every unit transaction value; each one names its unit.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitTransactionValue
{
    /// <summary>
    /// The Unit this transaction is for
    /// </summary>
    public ICadUnit Unit { get; }
}
