/*
 * Kind of pending unit transaction, with None when there is none.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public enum CadUnitPendingTransactionType 
{
    None,
    ChangeStatus,
    AssignToIncident,
    SelfInitiateIncident
}
