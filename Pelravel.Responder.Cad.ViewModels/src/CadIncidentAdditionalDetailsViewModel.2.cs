/*
 * Backs a dialog that shows an incident's creation time, numbers, status and nature. It has
 * commands to copy the incident and report numbers, request a report number and open the matching
 * incident record. The incident arrives through OnShown's navigation parameters; until then,
 * members that read it, such as IsGenerating and CanGenerateReportNumber, cannot be used. OnShown
 * subscribes to the incident's content changes and to the report-number transaction's status, each
 * handler moving its work onto the UI dispatcher, and OnClosed removes those handlers.
 * RefreshContent copies the incident's values into bindable properties and, once a report number
 * exists, fetches an availability reference for it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentAdditionalDetailsViewModel : BaseDialogViewModel
    {
        private readonly IUiContext _context;
        private readonly IIncidentRecordAvailabilityService _incidentRecordAvailabilityService;
        private readonly IIncidentRecordsNavigationService _incidentRecordsNavigationService;
        private readonly IFeatureService _featureService;
        /// <summary>
        /// Set the first time RefreshContent sees a report number; later report number changes do
        /// not replace it.
        /// </summary>
        private IIncidentRecordAvailabilityReference _incidentRecordReference;

        #region Fields

        private ActionCommand? _copyReportNumberCommand;

        /// <summary>
        /// Assigned in OnShown; the null-forgiving initializer hides that it is null before then.
        /// </summary>
        private ICadIncident _incident=null!;
        private DateTimeOffset? _createdDateTime;
        private string? _incidentNumber;
        private string? _reportNumber;
        private string? _status;
        private string? _nature;
        private ICommand? _copyIncidentNumberCommand;
        private string? _modifyingCircumstances;

        #endregion Fields
        public CadIncidentAdditionalDetailsViewModel(
            ILogger<CadIncidentAdditionalDetailsViewModel> logger, IUiContext context,
            IIncidentRecordAvailabilityService incidentRecordAvailabilityService, 
            IIncidentRecordsNavigationService incidentRecordsNavigationService, IFeatureService featureService) : base(logger)
        {
            _context = context;
            _incidentRecordAvailabilityService = incidentRecordAvailabilityService;
            _incidentRecordsNavigationService = incidentRecordsNavigationService;
            _featureService = featureService;
        }

        public DateTimeOffset? CreatedDateTime
        {
            get => _createdDateTime;
            set => SetProperty(ref _createdDateTime, value);
        }

        public string? IncidentNumber
        {
            get => _incidentNumber;
            set => SetProperty(ref _incidentNumber, value);
        }

        public string? ReportNumber
        {
            get => _reportNumber;
            set => SetProperty(ref _reportNumber, value);
        }

        /// <summary>
        /// This is computed, so UpdateIncidentReportReferences raises its change notification
        /// explicitly.
        /// </summary>
        public bool HasReportNumber => ReportNumber != null;

        public string? Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string? Nature
        {
            get => _nature;
            set => SetProperty(ref _nature, value);
        }

        public string? ModifyingCircumstances
        {
            get => _modifyingCircumstances;
            set => SetProperty(ref _modifyingCircumstances, value);
        }

        /// <summary>
        /// Reflects the transaction's live state; PendingReportChanged and RefreshContent raise the
        /// change notification for it.
        /// </summary>
        public bool IsGenerating => _incident.Transactions.GenerateReportNumberTransaction.IsInProgress;

        public ICommand CopyIncidentNumberCommand =>
            _copyIncidentNumberCommand ??= new ActionCommand(CopyIncidentNumber);


        private AsyncActionCommand? _generateReportNumberCommand;

        public AsyncActionCommand GenerateReportNumberCommand => _generateReportNumberCommand ??= new AsyncActionCommand(GenerateReportNumberAsync, CanGenerateReportNumber);

        /// <summary>
        /// Generation is allowed only when no report number exists yet, no generation is already
        /// running, and the incident reports IsAssignedToCurrent.
        /// </summary>
        public bool CanGenerateReportNumber()
        {
            return !HasReportNumber && !IsGenerating && _incident.IsAssignedToCurrent;
        }

        public ActionCommand CopyReportNumberCommand => _copyReportNumberCommand ??= new ActionCommand(CopyReportNumber, () => HasReportNumber);

        public bool CanShowGoToReportButton => _featureService.IsCadReportNavigationEnabled() && HasReportNumber;

        private void CopyIncidentNumber()
        {
            _context.ClipboardManager.SetText(IncidentNumber!, true);
        }

        private Task GenerateReportNumberAsync()
        {
            return _incident.Transactions.GenerateReportNumberTransaction.GenerateReportNumberAsync();
        }

        private void CopyReportNumber()
        {
            _context.ClipboardManager.SetText(ReportNumber!, true);
        }

        private AsyncActionCommand? _goToReportCommand;

        public AsyncActionCommand GoToReportCommand =>
            _goToReportCommand ??= new AsyncActionCommand(GoToReportAsync, CanGoToReport);

        private bool CanGoToReport()
        {
            // HasReportNumber is checked first so the reference is read only after RefreshContent
            // has created it along with the report number.
            return HasReportNumber && _incidentRecordReference.IsAvailable;
        }

        private async Task GoToReportAsync()
        {
            // Repeats the CanExecute condition, so a call made while the record is not available
            // does nothing.
            if (!CanGoToReport())
            {
                return;
            }

            // The dialog closes before navigation is awaited, so it is already gone when
            // navigation runs.
            Close();
            await _incidentRecordsNavigationService.NavigateIncidentRecordAsync(ReportNumber!);
        }

        public override void OnShown(Infrastructure.ViewModels.Navigation.Models.NavigationParameters p)
        {
            base.OnShown(p);
            // The incident must be passed under the key "Incident". Handlers are attached before
            // the first refresh, so changes arriving from then on trigger another refresh.
            _incident = p.Get<ICadIncident>("Incident");
            _incident.ContentsChanged += OnIncidentContentsChanged;
            _incident.Transactions.GenerateReportNumberTransaction.StatusChanged += PendingReportChanged;
            RefreshContent();
        }

        private async void PendingReportChanged(object? sender, EventArgs e)
        {
            // Transaction status events are marshalled to the UI dispatcher before notifying
            // bindings and re-evaluating the generate command.
            await _context.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(IsGenerating));
                GenerateReportNumberCommand.RaiseCanExecuteChanged();
            });
        }

        public override void OnClosed()
        {
            base.OnClosed();
            // The null checks cover a dialog closed before OnShown ran, or before any report
            // number produced a reference.
            if (_incident != null)
            {
                _incident.ContentsChanged -= OnIncidentContentsChanged;
                _incident.Transactions.GenerateReportNumberTransaction.StatusChanged -= PendingReportChanged;
            }

            if (_incidentRecordReference != null)
            {
                _incidentRecordReference.AvailableChanged -= IncidentRecordReferenceOnAvailableChanged;
            }
        }

        private async void OnIncidentContentsChanged(object? sender, EventArgs e)
        {
            await _context.DispatchService.InvokeAsync(RefreshContent);
        }

        private void RefreshContent()
        {
            // Returns early when no incident has been shown yet.
            if (_incident == null)
                return;
            CreatedDateTime = _incident.Created;
            IncidentNumber = _incident.IncidentNumber;
            ReportNumber = _incident?.ReportNumber;
            Status = _incident.Status?.ToDisplayString();
            Nature = _incident.Nature?.Nature?.ToDisplayString();
            ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
            RaisePropertyChanged(nameof(IsGenerating));
            // Runs last so the reference lookup sees the ReportNumber just assigned.
            UpdateIncidentReportReferences();
        }

        private void UpdateIncidentReportReferences()
        {
            // The null check makes the lookup and subscription happen only once; the unsubscribe
            // in OnClosed pairs with this subscription.
            if (HasReportNumber && _incidentRecordReference == null)
            {
                _incidentRecordReference = _incidentRecordAvailabilityService.GetAvailabilityReferenceByCaseNumber(ReportNumber!);
                _incidentRecordReference.AvailableChanged += IncidentRecordReferenceOnAvailableChanged;

                RaisePropertyChanged(nameof(CanShowGoToReportButton));
                CopyReportNumberCommand.RaiseCanExecuteChanged();
                GoToReportCommand.RaiseCanExecuteChanged();
            }

            // These run on every refresh, since a report number appearing changes whether
            // generation is allowed.
            RaisePropertyChanged(nameof(HasReportNumber));
            GenerateReportNumberCommand.RaiseCanExecuteChanged();
        }

        private void IncidentRecordReferenceOnAvailableChanged(object? sender, EventArgs e)
        {
            // Marshals to the UI dispatcher before re-evaluating the go-to-report command.
            _context.DispatchService.InvokeAsync(() =>
            {
                GoToReportCommand.RaiseCanExecuteChanged();
            });
        }

    }
}
