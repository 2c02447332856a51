/*
 * Decides whether the current unit may self-initiate an incident, and forwards creation to the
 * current unit update service. Permission requires all of three things: the self-initiate feature
 * enabled, a CAD session logged in with a unit, and incident-creation provisioning. The
 * constructor subscribes to the change events of all three sources and re-raises each as
 * StateChanged. Pending-transaction changes are re-raised as IncidentCreationProgressChanged only
 * while a self-initiate transaction value exists. Forms come from the incident form factory, and
 * CreateForm refuses when permission is missing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
    /// <inheritdoc cref="ICadIncidentCreationService"/>
    public class CadIncidentCreationService : ICadIncidentCreationService, ISessionAware
    {
        private readonly ILogger<ICadIncidentCreationService> _logger;
        private readonly ICadProvisioningService _provisioningService;
        private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
        private readonly IIncidentFormFactoryInternal _formFactory;
        private readonly IFeatureService _featureService;
        private readonly ICadCurrentSessionInternal _currentSession;

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public event EventHandler StateChanged;

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public event EventHandler IncidentCreationProgressChanged;

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public CadIncidentCreationService(
            ILogger<ICadIncidentCreationService> logger,
            ICadRepository cadRepository,
            IIncidentFormFactoryInternal formFactory,
            ICadProvisioningService provisioningService,
            ICurrentUnitUpdateService currentUnitUpdateService,
            IFeatureService featureService)
        {
            _logger = logger;
            _provisioningService = provisioningService;
            _currentUnitUpdateService = currentUnitUpdateService;
            _featureService = featureService;
            _formFactory = formFactory;

            // All subscriptions are made here, so changes after construction reach this instance.
            // The session is taken from the repository once and kept; CanCreateIncident reads its
            // CadState from this same object.
            _provisioningService.StateChanged += OnProvisioningStateChanged;
            _featureService.FeaturesUpdated += OnFeaturesUpdated;
            _currentSession = cadRepository.CurrentSession;
            _currentSession.CadStateChanged += CadSessionOnCadStateChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnIncidentCreationProgressChanged;
        }

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public bool CanCreateIncident => _featureService.IsCadSelfInitiateEnabled() &&
                                            _currentSession.CadState == CadState.BookedOn &&
                                            _provisioningService.HasIncidentCreationProvisioning();

        /// <summary>
        /// These three handlers ignore their arguments, including the new CadState, and only raise
        /// StateChanged. Listeners must read CanCreateIncident again to learn the new value.
        /// </summary>
        private void OnProvisioningStateChanged(object sender, EventArgs e)
        {
            RaiseStateChanged();
        }

        private void OnFeaturesUpdated(object sender, EventArgs e)
        {
            RaiseStateChanged();
        }

        private void CadSessionOnCadStateChanged(object sender, CadState e)
        {
            RaiseStateChanged();
        }

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public ICadIncidentCreateForm CreateForm(IEntityData vehicleData)
        {
            // Evaluates the same three conditions as CanCreateIncident at call time and throws
            // InvalidOperationException when any of them fails. Callers should check
            // CanCreateIncident first or handle the exception.
            if (!CanCreateIncident)
            {
                throw new InvalidOperationException("Unable to create incident form");
            }
            return _formFactory.CreateIncidentForm(vehicleData);
        }

        /// <summary>
        /// Uses a null-conditional invoke, so raising with no subscribers does nothing.
        /// </summary>
        private void RaiseStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public Task CreateIncidentAsync(CreateIncidentRequestWithSearch request)
        {
            // Passes the request straight to the update service and returns its task.
            // CanCreateIncident is not consulted on this path.
            return _currentUnitUpdateService.SelfInitiateIncidentAsync(request);
        }

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public ICadUnitSelfInitiateTransactionValue CreationTransactionValue => _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue;

        /// <inheritdoc cref="ICadIncidentCreationService"/>
        public bool IsCreateInProgress => _currentUnitUpdateService.IsUpdateInProgress &&
                                     _currentUnitUpdateService.CurrentTransactionType ==
                                     CadUnitPendingTransactionType.SelfInitiateIncident;

        /// <summary>
        /// Runs for every pending-transaction change of the current unit. The progress event is
        /// raised only when the update service reports a self-initiate transaction value; otherwise
        /// the change is dropped.
        /// </summary>
        private void OnIncidentCreationProgressChanged(object sender, EventArgs eventArgs)
        {
            if (CreationTransactionValue != null) // Ensure this only fires for self init incidents
            {
                IncidentCreationProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
