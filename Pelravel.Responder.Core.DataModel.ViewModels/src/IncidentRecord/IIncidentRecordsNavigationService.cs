/*
 * Opens an incident record by case number, returning a task to await.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;

public interface IIncidentRecordsNavigationService
{
    Task NavigateIncidentRecordAsync(string caseNumber);
}
