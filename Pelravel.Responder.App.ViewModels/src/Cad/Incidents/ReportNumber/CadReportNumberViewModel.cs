/*
 * Represents one report number with two actions: copying it to the clipboard and navigating to its
 * incident record. Initialize with a non-null number fetches an availability reference for that
 * case number. It then subscribes to the reference's AvailableChanged, so the go-to command is
 * re-evaluated on the UI context whenever availability flips. The parent sets PostNavigateAction
 * and must call Destroy to release that subscription.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber
{
    public class CadReportNumberViewModel : BaseLoggingViewModel, IParameterizedViewModel<string>
    {
        private readonly IIncidentRecordAvailabilityService _incidentRecordAvailabilityService;
        private readonly IIncidentRecordsNavigationService _incidentRecordsNavigationService;
        private readonly IFeatureService _featureService;

        private AsyncLoggingActionCommand _goToReportCommand;

        private ActionCommandBase _copyReportNumberCommand;

        private IIncidentRecordAvailabilityReference _incidentRecordReference;

        public CadReportNumberViewModel(ILogger<CadReportNumberViewModel> logger, IUiContext context,
            IIncidentRecordAvailabilityService incidentRecordAvailabilityService,
            IIncidentRecordsNavigationService incidentRecordsNavigationService,
            IFeatureService featureService)
            : base(logger, context)
        {
            _incidentRecordAvailabilityService = incidentRecordAvailabilityService;
            _incidentRecordsNavigationService = incidentRecordsNavigationService;
            _featureService = featureService;
        }

        public string ReportNumber { get; private set; }

        public ICommand CopyReportNumberCommand => _copyReportNumberCommand ??= CreateCommand(UserAction.ReportNumberCopied,
            CopyReportNumber,
            () => HasReportNumber,
            true);

        public ICommand GoToReportCommand => _goToReportCommand ??= CreateCommand(UserAction.ReportNumberViewed,
            GoToReportAsync,
            CanGoToReport,
            true);

        public Action PostNavigateAction { get; set; }

        public bool HasReportNumber => ReportNumber != null;

        /// <summary>
        /// Visibility depends only on the feature flag and a number being present; whether the
        /// record is currently available is handled separately by the command's CanExecute.
        /// </summary>
        public bool CanShowGoToReportButton => _featureService.IsCadReportNavigationEnabled() && HasReportNumber;

        public void Initialize(string reportNumber)
        {
            ReportNumber = reportNumber;
            UpdateIncidentReportReferences();
        }

        private void UpdateIncidentReportReferences()
        {
            // The null check ensures the reference is fetched and subscribed at most once, so the
            // handler is never attached twice; commands are re-queried because their CanExecute
            // depends on the number and the reference.
            if (HasReportNumber && _incidentRecordReference == null)
            {
                _incidentRecordReference = _incidentRecordAvailabilityService.GetAvailabilityReferenceByCaseNumber(ReportNumber);
                _incidentRecordReference.AvailableChanged += IncidentRecordReferenceOnAvailableChanged;
                RaisePropertyChanged(nameof(CanShowGoToReportButton));
                _copyReportNumberCommand?.RaiseCanExecuteChanged();
                _goToReportCommand?.RaiseCanExecuteChanged();
            }

            RaisePropertyChanged(nameof(HasReportNumber));
        }

        private void CopyReportNumber()
        {
            _uiContext.ClipboardManager.SetText(ReportNumber, true);
        }

        /// <summary>
        /// HasReportNumber is checked first because _incidentRecordReference is only assigned when
        /// a number exists; the short-circuit avoids dereferencing null.
        /// </summary>
        private bool CanGoToReport()
        {
            return HasReportNumber && _incidentRecordReference.IsAvailable;
        }

        private async Task GoToReportAsync()
        {
            // Availability is rechecked at execution time since it can change after the button
            // state was computed; PostNavigateAction runs only after navigation completes.
            if (CanGoToReport())
            {
                await _incidentRecordsNavigationService.NavigateIncidentRecordAsync(ReportNumber);
                PostNavigateAction?.Invoke();
            }
        }

        private void IncidentRecordReferenceOnAvailableChanged(object sender,
            EventArgs e)
        {
            // Availability changes are marshalled through the dispatch service before the command
            // is re-queried, since the command state drives bound UI.
            _uiContext.DispatchService.InvokeAsync(() => { _goToReportCommand?.RaiseCanExecuteChanged(); });
        }

        public void Destroy()
        {
            if (_incidentRecordReference != null)
            {
                _incidentRecordReference.AvailableChanged -= IncidentRecordReferenceOnAvailableChanged;
            }
        }
    }
}
