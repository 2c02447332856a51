using System.Threading.Tasks;

namespace Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord
{
    /// <summary>
    /// Navigate to incident records service
    /// </summary>
    public interface IIncidentRecordsNavigationService
    {
        /// <summary>
        /// Navigate to incident record with case number.
        /// </summary>
        /// <param name="caseNumber">The case number.</param>
        Task NavigateIncidentRecordAsync(string caseNumber);
    }
}
