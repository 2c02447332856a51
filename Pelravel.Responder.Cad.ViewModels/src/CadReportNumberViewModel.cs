/*
 * Backs a report number display with a copy command and an open-report command. Initialize stores
 * the number and, if there is one, fetches an availability reference for it once. It listens for
 * availability changes and refreshes the commands' enabled state. Opening the report needs both a
 * number and an available reference. Showing the open button also needs the CAD report navigation
 * feature to be enabled. Destroy detaches the availability handler.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadReportNumberViewModel : ViewModelBase, IParameterizedViewModel<string>
{
    private readonly IUiContext _context;
    private readonly IIncidentRecordAvailabilityService _incidentRecordAvailabilityService;
    private readonly IIncidentRecordsNavigationService _incidentRecordsNavigationService;
    private readonly IFeatureService _featureService;
    private AsyncActionCommand _goToReportCommand;
    private ActionCommand _copyReportNumberCommand;
    private IIncidentRecordAvailabilityReference _incidentRecordReference;

    public CadReportNumberViewModel(IUiContext context,
                                    IIncidentRecordAvailabilityService incidentRecordAvailabilityService,
                                    IIncidentRecordsNavigationService incidentRecordsNavigationService,
                                    IFeatureService featureService)
    {
        _context = context;
        _incidentRecordAvailabilityService = incidentRecordAvailabilityService;
        _incidentRecordsNavigationService = incidentRecordsNavigationService;
        _featureService = featureService;
    }

    public string ReportNumber { get; private set; }

    /// <summary>
    /// Both commands are created lazily on first access. UpdateIncidentReportReferences raising
    /// CanExecuteChanged on them is enough to create them.
    /// </summary>
    public ActionCommand CopyReportNumberCommand => _copyReportNumberCommand ??= new ActionCommand(CopyReportNumber, () => HasReportNumber);

    public AsyncActionCommand GoToReportCommand => _goToReportCommand ??= new AsyncActionCommand(GoToReportAsync, CanGoToReport);

    /// <summary>
    /// Only null counts as having no report number.
    /// </summary>
    public bool HasReportNumber => ReportNumber != null;

    public bool CanShowGoToReportButton => _featureService.IsCadReportNavigationEnabled() && HasReportNumber;

    /// <summary>
    /// Calling this with null leaves the availability reference unset, and both commands stay
    /// disabled.
    /// </summary>
    public void Initialize(string reportNumber)
    {
        ReportNumber = reportNumber;
        UpdateIncidentReportReferences();
    }

    private void UpdateIncidentReportReferences()
    {
        // The reference is fetched at most once per instance. A later Initialize call replaces
        // ReportNumber but keeps the existing reference and subscription.
        if (HasReportNumber && _incidentRecordReference == null)
        {
            _incidentRecordReference = _incidentRecordAvailabilityService.GetAvailabilityReferenceByCaseNumber(ReportNumber);
            _incidentRecordReference.AvailableChanged += IncidentRecordReferenceOnAvailableChanged;
            RaisePropertyChanged(nameof(CanShowGoToReportButton));
            CopyReportNumberCommand.RaiseCanExecuteChanged();
            GoToReportCommand.RaiseCanExecuteChanged();
        }

        // This is raised on every call, including when no reference was fetched.
        RaisePropertyChanged(nameof(HasReportNumber));
    }

    private void CopyReportNumber()
    {
        _context.ClipboardManager.SetText(ReportNumber, true);
    }

    /// <summary>
    /// HasReportNumber is checked first, so the reference is dereferenced only when Initialize has
    /// set a number, which is also when the reference exists.
    /// </summary>
    private bool CanGoToReport()
    {
        return HasReportNumber && _incidentRecordReference.IsAvailable;
    }

    private async Task GoToReportAsync()
    {
        // This is checked again because availability can change after the button was enabled.
        if (CanGoToReport())
        {
            await _incidentRecordsNavigationService.NavigateIncidentRecordAsync(ReportNumber);
        }
    }

    private void IncidentRecordReferenceOnAvailableChanged(object sender, EventArgs e)
    {
        // The CanExecute refresh is routed through DispatchService instead of being raised
        // directly in the event handler.
        _context.DispatchService.InvokeAsync(() => { GoToReportCommand.RaiseCanExecuteChanged(); });
    }

    public void Destroy()
    {
        // The reference is null when no report number was ever set, so there is nothing to detach.
        if (_incidentRecordReference != null)
        {
            _incidentRecordReference.AvailableChanged -= IncidentRecordReferenceOnAvailableChanged;
        }
    }
}
