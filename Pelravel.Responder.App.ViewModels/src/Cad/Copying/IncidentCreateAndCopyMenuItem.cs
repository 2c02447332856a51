/*
 * Adds a menu item that starts a new incident prefilled from an entity source's data. Its
 * visibility follows the creation service's CanCreateIncident flag, and the change is announced
 * again on the UI dispatcher whenever that service reports a state change. Running the command
 * opens the create-incident view inside a logging scope that carries the entity. Destroy detaches
 * the state handler.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Cad.Copying
{
    public class IncidentCreateAndCopyMenuItem : MenuItemViewModel
    {
        private readonly ICadIncidentCreationService _incidentCreationService;

        public IncidentCreateAndCopyMenuItem(
            ILogger<IncidentCreateAndCopyMenuItem> logger,
            IUiContext uiContext,
            ICadIncidentCreationService incidentCreationService,
            IEntitySource entitySource) : base(logger, uiContext, Resources.Cad_NewIncident)
        {
            this._incidentCreationService = incidentCreationService;
            _incidentCreationService.StateChanged += IncidentCreationServiceOnStateChanged;
            // The lambda captures the entity source, so the data is read when the command runs,
            // not when the item is built.
            Command = CreateCommand(UserAction.CopyToNewIncident, () => CreateAndOpenCreateIncident(entitySource));
        }

        public override bool IsVisible
        {
            get
            {
                // Read live from the service on each access; nothing is cached here.
                return _incidentCreationService.CanCreateIncident;
            }
        }

        private void IncidentCreationServiceOnStateChanged(object? sender, EventArgs e)
        {
            // The notification is queued to the dispatcher instead of being raised inside the
            // handler.
            _uiContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsVisible)));
        }

        private void CreateAndOpenCreateIncident(IEntitySource entitySource)
        {
            // Put the ieditable entity in a scope in case a failure occurs due to missing information
            // ex: no NCIC
            IEntityData? data = entitySource.GetEntityData();
            // The scope is disposed as soon as ShowCreateIncident returns, so only logging during
            // that call carries the entity.
            using (_logger.NewScope(s => s.Entity(data), true))
                _uiContext.ShowCreateIncident(entitySource.GetEntityData());
        }

        public override void Destroy()
        {
            base.Destroy();
            _incidentCreationService.StateChanged -= IncidentCreationServiceOnStateChanged;
        }
    }
}
