/*
 * Kinds of incident edit; each one has a matching transaction or group in
 * IPendingIncidentTransactions.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;

public enum IncidentTransactionType
{
    AddComment,
    GenerateReportNumber,
    UpdateDetails,
    UpdateAddress,
    AddPerson,
    UpdatePerson,
    DeletePerson,
    AddVehicle,
    UpdateVehicle,
    DeleteVehicle
}
