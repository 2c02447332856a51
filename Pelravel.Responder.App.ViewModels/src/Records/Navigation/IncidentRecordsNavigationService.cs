/*
 * Looks up an incident record by its case number through the records service and opens that
 * record's form in the expanded form view. The lookup runs synchronously, and only the navigation
 * is returned as a task for the caller to await.
 */
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

public class IncidentRecordsNavigationService : IIncidentRecordsNavigationService
{
    private readonly INavigationService _navigationService;
    private readonly IIncidentRecordsService _recordsService;

    public IncidentRecordsNavigationService(INavigationService navigationService,
        IIncidentRecordsService recordsService)
    {
        _navigationService = navigationService;
        _recordsService = recordsService;
    }

    /// <summary>
    /// The task comes straight from the navigation service, so awaiting it waits for the form view
    /// to open.
    /// </summary>
    public Task NavigateIncidentRecordAsync(string caseNumber)
    {
        var form = _recordsService.GetByCaseNumber(caseNumber);
        return _navigationService.NavigateFormExpandedViewAsync(form.Form);
    }
}
