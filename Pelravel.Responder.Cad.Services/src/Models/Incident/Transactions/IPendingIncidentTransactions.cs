/*
 * Holds an incident's pending transactions: one each for details, address, comment and report
 * number, and for people and vehicles an add, a grouped update and a delete. Person and vehicle
 * updates use grouped transaction types, unlike the single add and delete. The two IsAny methods
 * report whether any person or vehicle update is running.
 */
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;

namespace Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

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
