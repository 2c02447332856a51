/*
 * Decides whether the current unit may self-initiate an incident, builds the creation form and
 * starts the creation. CanCreateIncident is true only when three things hold together: the
 * self-initiate feature is enabled, the session is LoggedOnInService, and incident creation
 * provisioning exists. The constructor subscribes to provisioning, feature and session state
 * changes, and each of them re-raises StateChanged so listeners re-read CanCreateIncident. The
 * creation itself and its progress belong to the current unit update service. This service
 * re-raises that progress as IncidentCreationProgressChanged, with itself as sender.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadIncidentCreationService : ICadIncidentCreationService, ISessionAware
{
    private readonly ILogger<ICadIncidentCreationService> _logger;
    private readonly ICadProvisioningService _provisioningService;
    private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
    private readonly IIncidentFormFactoryInternal _formFactory;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Taken once from the repository when the service is constructed; its CadStateChanged drives
    /// StateChanged.
    /// </summary>
    private readonly ICadCurrentSessionInternal _currentSession;

    /// <inheritdoc />
    public event EventHandler StateChanged;

    /// <inheritdoc />
    public event EventHandler IncidentCreationProgressChanged;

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
        _provisioningService.StateChanged += OnProvisioningStateChanged;
        _featureService.FeaturesUpdated += OnFeaturesUpdated;
        // Must be assigned before the next line, which subscribes through this field.
        _currentSession = cadRepository.CurrentSession;
        _currentSession.CadStateChanged += CadSessionOnCadStateChanged;
        _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnIncidentCreationProgressChanged;
    }


    /// <summary>
    /// All three conditions must hold; for example, with the feature enabled and provisioning
    /// present, a session in any state other than LoggedOnInService gives false.
    /// </summary>
    public bool CanCreateIncident => _featureService.IsCadSelfInitiateEnabled() && 
                                     _currentSession.CadState == Cad.CadState.LoggedOnInService &&
                                     _provisioningService.HasIncidentCreationProvisioning();

    private void OnProvisioningStateChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    private void OnFeaturesUpdated(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    /// <summary>
    /// The new state in e is ignored; listeners are expected to read CanCreateIncident again.
    /// </summary>
    private void CadSessionOnCadStateChanged(object sender, Cad.CadState e)
    {
        RaiseStateChanged();
    }

    /// <inheritdoc />
    public ICadIncidentCreateForm CreateForm(IEntityData vehicleData)
    {
        // Evaluated at call time, so a form is refused as soon as any of the three conditions
        // lapses.
        if (!CanCreateIncident)
        {
            throw new InvalidOperationException("Unable to create incident form");
        }

        return _formFactory.CreateIncidentForm(vehicleData);
    }

    private void RaiseStateChanged()
    {
        // The null-conditional skips the call when nothing is subscribed; the payload is always
        // EventArgs.Empty.
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <inheritdoc />
    public Task CreateIncidentAsync(CreateIncidentRequestWithSearch request)
    {
        // Passes the request straight to the current unit update service, whose progress shows in
        // CreationTransactionValue, IsCreateInProgress and IncidentCreationProgressChanged.
        return _currentUnitUpdateService.SelfInitiateIncidentAsync(request);
    }

    /// <inheritdoc />
    public ICadUnitSelfInitiateTransactionValue CreationTransactionValue => _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue;

    /// <inheritdoc />
    public bool IsCreateInProgress => _currentUnitUpdateService.IsUpdateInProgress;

    /// <summary>
    /// Re-raised with this service as sender, so subscribers never see the update service as the
    /// source.
    /// </summary>
    private void OnIncidentCreationProgressChanged(object sender, EventArgs eventArgs)
    {
        IncidentCreationProgressChanged?.Invoke(this, EventArgs.Empty);
    }
}
