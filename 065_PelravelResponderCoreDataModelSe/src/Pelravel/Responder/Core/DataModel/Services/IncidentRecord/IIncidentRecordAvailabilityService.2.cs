namespace Pelravel.Responder.Core.DataModel.Services.IncidentRecord;

public interface IIncidentRecordAvailabilityService
{
	IIncidentRecordAvailabilityReference GetAvailabilityReferenceByCaseNumber(string caseNumber);
}
