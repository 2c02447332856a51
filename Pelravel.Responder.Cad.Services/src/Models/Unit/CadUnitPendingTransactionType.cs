/*
 * Kinds of pending unit transaction, with None first as the default.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit;

public enum CadUnitPendingTransactionType
{
    None,
    ChangeStatus,
    AssignToIncident,
    SelfInitiateIncident
}
