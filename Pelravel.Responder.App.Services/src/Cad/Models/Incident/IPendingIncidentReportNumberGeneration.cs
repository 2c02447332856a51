/*
 * Pending transaction whose value is a bool, started by GenerateReportNumberAsync.
 */
using Pelravel.Responder.App.Services.Cad.Models.Transaction;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface IPendingIncidentReportNumberGeneration : IPendingTransaction<bool>
{
    Task GenerateReportNumberAsync();
}
