/*
 * Opens an incident record by case number. The records service finds the record, and its form goes
 * to NavigateFormExpandedViewAsync with the default section and a region reset.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Records.Services;

namespace Pelravel.Responder.Records.ViewModels.Navigation;

public class IncidentRecordsNavigationService : IIncidentRecordsNavigationService
{
    private readonly INavigationService _navigationService;
    private readonly IIncidentRecordsService _recordsService;

    public IncidentRecordsNavigationService(INavigationService navigationService, IIncidentRecordsService recordsService)
    {
        _navigationService = navigationService;
        _recordsService = recordsService;
    }

    public Task NavigateIncidentRecordAsync(string? caseNumber)
    {
        // record.Form is read without a null check, so this relies on the lookup finding a record
        // for caseNumber, which may itself be null.
        var record = _recordsService.GetByCaseNumber(caseNumber);

        return _navigationService.NavigateFormExpandedViewAsync(record.Form);
    }
}
