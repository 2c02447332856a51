/*
 * Returns an availability reference for a given case number.
 */
namespace Pelravel.Responder.Core.DataModel.Services.IncidentRecord;

public interface IIncidentRecordAvailabilityService
{
	IIncidentRecordAvailabilityReference GetAvailabilityReferenceByCaseNumber(string caseNumber);
}
