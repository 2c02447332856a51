/*
 * Gathers an incident's edit transactions, one per kind. Person and vehicle updates are held as
 * groups, so several records can each have their own update. IsAnyPersonUpdating and
 * IsAnyVehicleUpdating give a quick check across those groups.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

public interface IPendingIncidentTransactions
{
    IUpdateDetailsTransaction UpdateDetailsTransaction { get; }
    IUpdateAddressTransaction UpdateAddressTransaction { get; }

    IAddCommentTransaction AddCommentTransaction { get; }
    IPendingIncidentReportNumberGeneration GenerateReportNumberTransaction { get; }

    IAddPersonTransaction AddPersonTransaction { get; }
    IGroupedUpdatePersonTransaction UpdatePersonTransactions { get; }
    IDeletePersonTransaction DeletePersonTransaction { get; }

    IAddVehicleTransaction AddVehicleTransaction { get; }
    IGroupedUpdateVehicleTransaction UpdateVehicleTransactions { get; }
    IDeleteVehicleTransaction DeleteVehicleTransaction { get; }

    bool IsAnyPersonUpdating();
    bool IsAnyVehicleUpdating();
}
