/*
 * Pending transaction with a bool value that starts report-number generation through
 * GenerateReportNumberAsync.
 */
using Pelravel.Responder.Cad.Services.Models.Transaction;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface IPendingIncidentReportNumberGeneration : IPendingTransaction<bool>
{
    Task GenerateReportNumberAsync();
}
