/*
 * Offers a prompt command that asks the incident's report-number transaction to generate a case
 * number. Two events keep it current: permission changes decide whether a command exists at all,
 * and transaction status changes set IsBusy, which disables running it while a request is in
 * progress. Both handlers route their updates through the dispatch service rather than running
 * them on the raising thread. Destroy must be called to detach both handlers and release the
 * permissions view model this command creates.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity
{
    public class GenerateCaseNumberCommand : EntityPromptCommandViewModel, IDestructible
    {
        private readonly ICadIncident _cadIncident;
        private readonly ICadIncidentPermissionsViewModel _permissions;

        public GenerateCaseNumberCommand(IUiContext uiContext, ICadIncident cadIncident) : base(uiContext.LoggerFactory.CreateLogger<GenerateCaseNumberCommand>(), uiContext)
        {
            _cadIncident = cadIncident;
            _permissions = _uiContext.ParameterizedViewModelFactory.CreateViewModel<ICadIncidentPermissionsViewModel, ICadIncident>(_cadIncident);

            Label = Resources.Cad_GenerateReportNumber;

            _permissions.StateChanged += OnCadPermissionsChanged;
            _cadIncident.Transactions.GenerateReportNumberTransaction.StatusChanged += GenerateReportNumberTransactionOnStatusChanged;

            // Both updates run once here because the events only report later changes.
            UpdateCommand();
            UpdateIsBusy();
        }

        /// <summary>
        /// Enablement depends only on IsBusy; whether the command is offered at all is shown by
        /// Command being null or not.
        /// </summary>
        private bool EnableGenerateCaseNumber() => !IsBusy;

        private bool ShowGenerateCaseNumber() => _permissions.CanGenerateCaseNumber;

        private Task GenerateReportNumberAsync() => _cadIncident.Transactions.GenerateReportNumberTransaction.GenerateReportNumberAsync();

        private void GenerateReportNumberTransactionOnStatusChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateIsBusy);
        }

        private void OnCadPermissionsChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateCommand);
        }

        private void UpdateIsBusy()
        {
            IsBusy = _cadIncident.Transactions.GenerateReportNumberTransaction.IsInProgress;
        }

        private void UpdateCommand()
        {
            if (ShowGenerateCaseNumber())
            {
                // ??= keeps the existing command when a permission change still allows it, so
                // repeated events do not replace it.
                Command ??= CreateCommand(UserAction.Cad_GenerateCaseNumber, GenerateReportNumberAsync, EnableGenerateCaseNumber)
                                            .WithAdditionalScopes(s => s.Incident(_cadIncident));
            }
            else
            {
                Command = null;
            }
        }

        public void Destroy()
        {
            _permissions.StateChanged -= OnCadPermissionsChanged;
            // This command created the permissions view model in its constructor, so it destroys
            // it here as well.
            _permissions.Destroy();

            _cadIncident.Transactions.GenerateReportNumberTransaction.StatusChanged -= GenerateReportNumberTransactionOnStatusChanged;
        }
    }
}
