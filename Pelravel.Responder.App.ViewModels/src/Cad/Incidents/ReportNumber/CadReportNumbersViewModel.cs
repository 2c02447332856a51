/*
 * Turns the incident's report number strings into child view models and keeps the generate
 * button's label, visibility and enabled state in step with the incident. Refresh rebuilds
 * everything and runs on four triggers: incident initialisation, incident change, a permissions
 * state change, and a status change of the report-number generation transaction. The last trigger
 * is dispatched to the UI context. Initialize must run first, because every later step reads
 * Permissions. Child view models hold their own event subscriptions, so they are destroyed
 * whenever the list is rebuilt or this view model is torn down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Core.LocationServices;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber
{
    public class CadReportNumbersViewModel : CadIncidentBaseChild, ICadReportNumbersViewModel,
        IParameterizedViewModel<ICadIncidentPermissionsViewModel>, IDestructible
    {
        private readonly IIncidentRecordsService _incidentRecordsService;

        private ActionCommandBase _generateReportNumberCommand;

        private IList<CadReportNumberViewModel> _reportNumbers;

        private ICadIncidentPermissionsViewModel _permissions;

        private string _generateReportNumberLabel;

        private bool _isReportNumberGenerationVisible;

        private bool _isReportNumbersVisible;

        private bool _isGenerating;

        public event EventHandler ReportNumbersChanged;

        public CadReportNumbersViewModel(ILogger<CadReportNumbersViewModel> logger, IUiContext uiContext,
            IIncidentRecordsService incidentRecordsService)
            : base(logger, uiContext, Resources.Cad_ReportNumber)
        {
            _incidentRecordsService = incidentRecordsService;
        }

        /// <summary>
        /// Permissions is assigned before the incident reaches the base class because
        /// OnCadIncidentInitialized subscribes to Permissions.StateChanged and Refresh reads its
        /// flags; the other order would dereference a null Permissions.
        /// </summary>
        public void Initialize(ICadIncidentPermissionsViewModel permissions)
        {
            Permissions = permissions;
            base.Initialize(permissions.Incident);
        }

        public bool IsGenerating
        {
            get => _isGenerating;
            private set
            {
                // The generate command's CanExecute depends on this flag, so it is re-queried on
                // every change; the null check covers the case where the command has not been
                // created yet by its lazy getter.
                if (SetProperty(ref _isGenerating, value)) { _generateReportNumberCommand?.RaiseCanExecuteChanged(); }
            }
        }

        public string GenerateReportNumberLabel
        {
            get => _generateReportNumberLabel;
            private set => SetProperty(ref _generateReportNumberLabel, value);
        }

        public ICommand GenerateReportNumberCommand
        {
            // Created once on first access; CanGenerateReportNumber decides whether it can run,
            // and the added logging scope tags each execution with the current incident.
            get => _generateReportNumberCommand ??= CreateCommand(UserAction.ManualMdtReportNumberGenerated,
                GenerateReportNumberAsync,
                CanGenerateReportNumber,
                true)
                .WithAdditionalScopes<AsyncLoggingActionCommand>(s => s.Incident(_incident));
        }

        public ICadIncidentPermissionsViewModel Permissions
        {
            get => _permissions;
            private set => SetProperty(ref _permissions, value);
        }

        public IList<CadReportNumberViewModel> ReportNumbers
        {
            get => _reportNumbers;
            private set
            {
                // Refresh always builds a new list, so every refresh lands here and re-announces
                // the derived HasReportNumbers and FirstReportNumber and fires
                // ReportNumbersChanged for listeners outside the binding system.
                if (SetProperty(ref _reportNumbers, value))
                {
                    RaisePropertyChanged(nameof(HasReportNumbers));
                    RaisePropertyChanged(nameof(FirstReportNumber));
                    ReportNumbersChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Null both when the list is not built yet and when the incident has no report numbers.
        /// </summary>
        public string FirstReportNumber => ReportNumbers?.FirstOrDefault()?.ReportNumber;

        public bool HasReportNumbers => ReportNumbers is { Count: > 0 };

        public bool IsReportNumberGenerationButtonVisible
        {
            get => _isReportNumberGenerationVisible;
            private set
            {
                if (SetProperty(ref _isReportNumberGenerationVisible, value)) { _generateReportNumberCommand?.RaiseCanExecuteChanged(); }
            }
        }

        public bool IsReportNumbersVisible
        {
            get => _isReportNumbersVisible;
            private set => SetProperty(ref _isReportNumbersVisible, value);
        }

        public override string NoContentText => string.Empty;
        public override bool HasCount => false;

        /// <summary>
        /// Both handlers are removed again in OnCadIncidentDestroyed; the initial Refresh fills the
        /// screen without waiting for the first event.
        /// </summary>
        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            base.OnCadIncidentInitialized(cadIncident);
            _incident.Transactions.GenerateReportNumberTransaction.StatusChanged += PendingReportChanged;
            Permissions.StateChanged += PermissionsOnStateChanged;
            Refresh();
        }

        protected override void OnCadIncidentDestroyed()
        {
            base.OnCadIncidentDestroyed();
            _incident.Transactions.GenerateReportNumberTransaction.StatusChanged -= PendingReportChanged;
            Permissions.StateChanged -= PermissionsOnStateChanged;
            DestroyReportNumbers();
        }

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            base.OnCadIncidentChanged(cadIncident);
            Refresh();
        }

        /// <summary>
        /// Order matters: old children are destroyed before being replaced so their availability
        /// subscriptions are released, and ReportNumbers and IsGenerating are set before
        /// GenerateLabel, which reads both; visibility flags come last and the button flag
        /// re-queries the command.
        /// </summary>
        private void Refresh()
        {
            if (_incident == null) { return; }

            DestroyReportNumbers();
            ReportNumbers = _incident.ReportNumbers.ReportNumbers.ToNonNull()
                                     .Select(CreateReportNumberViewModel)
                                     .ToList();
            IsGenerating = _incident.Transactions.GenerateReportNumberTransaction.IsInProgress;
            GenerateReportNumberLabel = GenerateLabel();
            IsReportNumbersVisible = CalculateIsVisible();
            IsReportNumberGenerationButtonVisible = CalculateIsGenerationButtonVisible();
        }

        private bool CanGenerateReportNumber()
        {
            return IsReportNumberGenerationButtonVisible && !IsGenerating;
        }

        private Task GenerateReportNumberAsync()
        {
            return _incident.Transactions.GenerateReportNumberTransaction.GenerateReportNumberAsync();
        }

        /// <summary>
        /// Precedence: an in-progress generation wins over everything. Otherwise the existing count
        /// chooses between "another" and first-time wording, and CanHaveReportNumber chooses
        /// between plain report-number text and the form-labelled incident report text. For
        /// example, two existing numbers with CanHaveReportNumber true give
        /// Cad_GenerateAnotherIncidentReport formatted with IncidentRecordFormLabel.
        /// </summary>
        private string GenerateLabel()
        {
            if (IsGenerating) { return Resources.Cad_GenerateReportNumberGenerating; }

            if (ReportNumbers?.Count > 0)
            {
                return !_incidentRecordsService.FormIncidentInfo.CanHaveReportNumber
                    ? Resources.Cad_GenerateAnotherReportNumber
                    : string.Format(Resources.Cad_GenerateAnotherIncidentReport,
                        _incidentRecordsService.IncidentRecordFormLabel);
            }
            
            return !_incidentRecordsService.FormIncidentInfo.CanHaveReportNumber
                ? Resources.Cad_GenerateReportNumber
                : string.Format(Resources.Cad_GenerateIncidentReport, _incidentRecordsService.IncidentRecordFormLabel);
        }

        private bool CalculateIsVisible()
        {
            return Permissions.CanShowReportNumbers;
        }

        private bool CalculateIsGenerationButtonVisible()
        {
            return Permissions.CanGenerateReportNumber;
        }

        /// <summary>
        /// Transaction status changes are marshalled through the dispatch service before Refresh
        /// touches bound properties, whereas permission changes call Refresh directly.
        /// </summary>
        private void PendingReportChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        private void PermissionsOnStateChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        private CadReportNumberViewModel CreateReportNumberViewModel(string reportNumber)
        {
            var viewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadReportNumberViewModel, string>(reportNumber);
            // After a child navigates to its report, the expanded incident dialog for this
            // incident is closed.
            viewModel.PostNavigateAction = CloseDialog;
            return viewModel;
        }

        private void CloseDialog()
        {
            // Only a navigation dialog whose current region shows the expanded view of this same
            // incident number is closed; dialogs for other incidents stay open.
            _uiContext.DialogService.Close<NavigationDialogViewModel>(x => x.Region.Current is CadExpandedIncidentViewModel cad
                                                                           && cad.IncidentNumber == _incident.IncidentNumber);
        }

        private void DestroyReportNumbers()
        {
            ReportNumbers?.ForEach(x => x.Destroy());
        }

        /// <summary>
        /// Only the children are destroyed here; the incident and permission event handlers are
        /// removed in OnCadIncidentDestroyed.
        /// </summary>
        public override void Destroy() { DestroyReportNumbers(); }
    }
}
