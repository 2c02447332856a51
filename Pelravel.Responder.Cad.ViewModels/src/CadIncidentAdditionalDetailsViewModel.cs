/*
 * Shows an incident's number, creation time, nature, modifying circumstances and report numbers.
 * It also offers commands to copy the number and to request a new report number. RefreshContent
 * rebuilds the content on each incident change, and on each provisioning state change after the
 * agency's report-number settings are reloaded. Report-number generation is handed to the
 * incident's transaction. Its StatusChanged event is dispatched to the UI to refresh IsGenerating
 * and the command's enabled state. Unlike its sibling sections, this one is always Populated,
 * always expanded and never holds a selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using Resources = Pelravel.Responder.Cad.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentAdditionalDetailsViewModel : CadIncidentItemsBaseChild
    {
        private readonly IUiContext _context;
        private readonly IIncidentRecordAvailabilityService _incidentRecordAvailabilityService;
        private readonly IIncidentRecordsNavigationService _incidentRecordsNavigationService;
        private readonly IFeatureService _featureService;
        private readonly ICadProvisioningService _provisioningService;
        private DateTimeOffset? _createdDateTime;
        private string _incidentNumber;
        private string _nature;
        private ICommand _copyIncidentNumberCommand;
        private string _modifyingCircumstances;
        private AsyncActionCommand _generateReportNumberCommand;
        private TrustedAgencyConfigurationReportNumbers _reportNumberConfiguration;
        private IList<CadReportNumberViewModel> _reportNumbers;

        public CadIncidentAdditionalDetailsViewModel(
            ILogger<CadIncidentAdditionalDetailsViewModel> logger,
            IUiContext context,
            IIncidentRecordAvailabilityService incidentRecordAvailabilityService,
            IIncidentRecordsNavigationService incidentRecordsNavigationService,
            IFeatureService featureService,
            ICadProvisioningService provisioningService) : base(logger, context, Resources.Cad_IncidentDetails)
        {
            _context = context;
            _incidentRecordAvailabilityService = incidentRecordAvailabilityService;
            _incidentRecordsNavigationService = incidentRecordsNavigationService;
            _featureService = featureService;
            _provisioningService = provisioningService;
            // Subscribed in the constructor rather than per incident. A provisioning change
            // reloads the agency's report-number settings and then refreshes content.
            _provisioningService.StateChanged += OnProvisioningStateChanged;
        }

        public DateTimeOffset? CreatedDateTime
        {
            get => _createdDateTime;
            private set => SetProperty(ref _createdDateTime, value);
        }

        public string IncidentNumber
        {
            get => _incidentNumber;
            private set => SetProperty(ref _incidentNumber, value);
        }

        public string Nature
        {
            get => _nature;
            private set => SetProperty(ref _nature, value);
        }

        public string ModifyingCircumstances
        {
            get => _modifyingCircumstances;
            private set => SetProperty(ref _modifyingCircumstances, value);
        }

        /// <summary>
        /// Reads the live transaction state on each access, so bindings see a change only when
        /// PendingReportChanged or RefreshContent raises it.
        /// </summary>
        public bool IsGenerating => _incident.Transactions.GenerateReportNumberTransaction.IsInProgress;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand CopyIncidentNumberCommand => _copyIncidentNumberCommand ?? (_copyIncidentNumberCommand = new ActionCommand(CopyIncidentNumber));

        public AsyncActionCommand GenerateReportNumberCommand =>
            _generateReportNumberCommand ??
            (_generateReportNumberCommand = new AsyncActionCommand(GenerateReportNumberAsync, CanGenerateReportNumber));

        /// <summary>
        /// Both conditions must hold: a running generation, or an incident whose IsMyCurrent is
        /// false, disables the command.
        /// </summary>
        public bool CanGenerateReportNumber() => !IsGenerating && _incident.IsMyCurrent;

        public IList<CadReportNumberViewModel> ReportNumbers
        {
            get => _reportNumbers;
            private set
            {
                // HasReportNumbers is raised only when the list reference actually changes.
                if (SetProperty(ref _reportNumbers, value))
                {
                    RaisePropertyChanged(nameof(HasReportNumbers));
                }
            }
        }

        /// <summary>
        /// A null list compares as false, so a missing list and an empty one both give false.
        /// </summary>
        public bool HasReportNumbers => ReportNumbers?.Count > 0;

        private void CopyIncidentNumber()
        {
            _context.ClipboardManager.SetText(IncidentNumber, true);
        }

        private Task GenerateReportNumberAsync()
        {
            // Delegates to the incident's transaction; the command's enabled state follows that
            // transaction's StatusChanged event through PendingReportChanged.
            return _incident.Transactions.GenerateReportNumberTransaction.GenerateReportNumberAsync();
        }

        public TrustedAgencyConfigurationReportNumbers ReportNumberConfig
        {
            get => _reportNumberConfiguration;
            private set => SetProperty(ref _reportNumberConfiguration, value);
        }

        private void SetReportNumberConfig()
        {
            // Needs both an agency on the incident and a matching agency configuration. If either
            // is missing, or the configuration has no report-number settings, the type's default
            // value is used.
            if (_incident?.Agency != null && _provisioningService.Provisioning.TryGetAgencyConfiguration(_incident.Agency.Id, out TrustedAgencyConfiguration config))
            {
                ReportNumberConfig = config.ReportNumbers ?? default;
            }
            else
            {
                ReportNumberConfig = default;
            }
        }

        public override string NoContentText => string.Empty;
        public override bool HasCount => false;

        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            base.OnCadIncidentInitialized(cadIncident);
            _incident.Transactions.GenerateReportNumberTransaction.StatusChanged += PendingReportChanged;
            // The config is loaded before OnCadIncidentChanged runs RefreshContent. Initialize
            // then calls OnCadIncidentChanged again, so content is refreshed twice during
            // initialisation.
            SetReportNumberConfig();
            OnCadIncidentChanged(cadIncident);
        }

        private async void PendingReportChanged(object sender, System.EventArgs e)
        {
            // Both updates run through the dispatch service, so the binding and CanExecute refresh
            // happen on the UI context.
            await _context.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(IsGenerating));
                GenerateReportNumberCommand.RaiseCanExecuteChanged();
            });
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            // Report number view models are created on every refresh and owned here, so they are
            // destroyed on teardown.
            DestroyReportNumbers();
            _provisioningService.StateChanged -= OnProvisioningStateChanged;
            if (_incident != null)
            {
                // _incident still refers to the outgoing incident here, so the handler is removed
                // from the right transaction.
                _incident.Transactions.GenerateReportNumberTransaction.StatusChanged -= PendingReportChanged;
            }
        }

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            // Refreshes this view model's own properties before the base updates loading and
            // state.
            RefreshContent();
            base.OnCadIncidentChanged(cadIncident);
        }

        private void RefreshContent()
        {
            // Does nothing until an incident has been set.
            if (_incident != null)
            {
                CreatedDateTime = _incident.Created;
                IncidentNumber = _incident.IncidentNumber;
                // The old report number view models are destroyed before being replaced, because
                // each refresh creates new ones through the factory.
                DestroyReportNumbers();
                ReportNumbers = _incident.ReportNumbers.ToNonNull().Select(CreateReportNumberViewModel).ToList();
                // A missing nature or modifying circumstance yields null.
                Nature = _incident.Nature?.Nature?.ToDisplayString();
                ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
                RaisePropertyChanged(nameof(IsGenerating));
                GenerateReportNumberCommand.RaiseCanExecuteChanged();
            }
        }

        private void DestroyReportNumbers()
        {
            ReportNumbers.ToNonNull().ForEach(x => x.Destroy());
        }

        private void OnProvisioningStateChanged(object sender, System.EventArgs e)
        {
            // The dispatch is not awaited. The config is reloaded before content so that the
            // refresh sees the new settings.
            _context.DispatchService.InvokeAsync(() =>
            {
                SetReportNumberConfig();
                RefreshContent();
            });
        }

        private CadReportNumberViewModel CreateReportNumberViewModel(string reportNumber)
        {
            // Each report number gets its own view model from the factory, parameterised with the
            // number string.
            return _context.ParameterizedViewModelFactory.CreateViewModel<CadReportNumberViewModel, string>(reportNumber);
        }
        
        public override string Icon => "IconInformation";

        /// <summary>
        /// Selection is disabled: reads always return null and writes are ignored.
        /// </summary>
        public override ViewModelBase SelectedItem { get => null; set { } }

        public override DisplayType? ForcedDisplayType => DisplayType.Expanded;
        public override void SelectDefault() { }
        public override void SelectItemById(string id) { }
        /// <summary>
        /// Always Populated regardless of IsLoading and Count, so this section never shows as
        /// loading or empty.
        /// </summary>
        protected override void UpdateState()
        {
            State = ChildState.Populated;
        }
    }
}
