/*
 * Keeps the CAD provisioning model in an AwaitableItem, so callers can read it, wait for it or ask
 * whether it is set. LoadAsync restores it from the repository at startup. UpdateProvisioningAsync
 * replaces it from a server DTO and stores the DTO, and StateChanged is raised after each
 * replacement. When the stored data has an unsupported format or a download fails, a flag is set,
 * and the next Connected comms status triggers a fresh download in the user session. IsProvisioned
 * also counts the unit as provisioned when the spec explicitly disables the UnitOnboarding
 * feature.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models;
using Pelravel.Responder.Cad.Services.Internal.Repositories;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadProvisioningService : ICadProvisioningServiceInternal, IServerProvisioningComponent
{
    private readonly ILogger<ICadProvisioningService> _logger;
    private readonly ICadProvisioningRepository _repository;
    private readonly ISpecService _specService;
    private readonly ICadIdentityService _cadIdentityService;

    /// <summary>
    /// Provisioning reads its current Value, GetProvisioningAsync awaits it, IsProvisioned checks
    /// IsSet, and Unload resets it.
    /// </summary>
    private readonly AwaitableItem<CadProvisioning> _awaitableProvisioning = new();
    private readonly object _lock = new();
    private readonly IUserSessionService _sessionService;
    private readonly ISimpleCadClient _cadClient;
    /// <summary>
    /// Set to true by LoadAsync on a FormatException or by a failed ReDownloadAsync, and only acted
    /// on in OnCommsStatusChanged. Access goes through RequireReDownload, under _lock.
    /// </summary>
    private bool _requireReDownload = false;

    /// <inheritdoc />
    public event EventHandler StateChanged;

    public CadProvisioningService(
        ILogger<ICadProvisioningService> logger,
        ICadProvisioningRepository repository,
        ISpecService specService,
        ICadIdentityService cadIdentityService,
        IUserSessionService sessionService,
        ISimpleCadClient cadClient,
        ICommsStatusManager commsStatusManager)
    {
        _logger = logger;
        _repository = repository;
        _cadIdentityService = cadIdentityService;
        _specService = specService;
        _sessionService = sessionService;
        _cadClient = cadClient;

        // A reconnect is the only thing that triggers a re-download.
        commsStatusManager.StatusChanged += OnCommsStatusChanged;
    }

    /// <inheritdoc />
    public ICadProvisioning Provisioning => _awaitableProvisioning.Value;

    private bool RequireReDownload
    {
        get
        {
            lock (_lock)
            {
                return _requireReDownload;
            }
        }
        set
        {
            lock (_lock)
            {
                _requireReDownload = value;
            }
        }
    }

    /// <inheritdoc />
    public async Task<ICadProvisioning> GetProvisioningAsync(CancellationToken cancellationToken = default)
    {
        return await _awaitableProvisioning.GetValueAsync(cancellationToken);
    }

    public bool IsProvisioned()
    {
        bool isCadProvisioned = _awaitableProvisioning.IsSet;
        // Only an explicit false counts here. With no spec yet, or a feature check that returns
        // null, the result is false and IsProvisioned depends on the item being set.
        bool isCadProvisioningNotRequired = _specService.AvailableSpec?.IsFeatureEnabled(FeatureFlag.UnitOnboarding) == false;

        bool isProvisioned = isCadProvisioned || isCadProvisioningNotRequired;

        _logger.LogInformation("Cad IsProvisioned: {isProvisioned}, {isCadProvisioned}, {isCadProvisioningNotRequired}", isProvisioned, isCadProvisioned, isCadProvisioningNotRequired);

        return isProvisioned;
    }

    public async Task WaitUntilProvisionedAsync(CancellationToken cancellationToken)
    {
        Task specTask = _specService.WaitForAvailableSpecAsync(cancellationToken);
        Task<ICadProvisioning> cadProvisioningTask = GetProvisioningAsync(cancellationToken);

        // WhenAny returns when either task finishes, and does not throw if that task failed.
        // Example: the spec arrives first with UnitOnboarding disabled, so IsProvisioned is true
        // and the method returns without waiting for provisioning. Otherwise the provisioning task
        // is awaited, and its failure or cancellation is thrown here.
        await Task.WhenAny(cadProvisioningTask, specTask);
        if (!IsProvisioned())
        {
            _logger.LogInformation("Waiting for CAD provisioning task to complete");
            await cadProvisioningTask;
        }
    }

    /// <inheritdoc />
    public async Task UpdateProvisioningAsync(CADProvisioningV2 dto, CancellationToken cancellationToken)
    {
        // The in-memory model is replaced and StateChanged is raised before the DTO is saved, so
        // if PutAsync throws, the new model stays in use without being stored.
        await UpdateProvisioningModelAsync(dto, cancellationToken);

        var savedProvisioning = new SavedCadProvisioning(dto, "2.0.0", true);
        await _repository.PutAsync(savedProvisioning);
    }

    private async Task UpdateProvisioningModelAsync(CADProvisioningV2 dto, CancellationToken cancellationToken)
    {
        // The agency key is fetched before Set, so if this call fails, the previous provisioning
        // value stays in place.
        string agencyKey = await _cadIdentityService.GetUnitAgencyKeyAsync(cancellationToken);
        var provisioning = new CadProvisioning(dto, agencyKey);

        _awaitableProvisioning.Set(provisioning);

        // Handlers run synchronously on the thread that set the model.
        RaiseStateChanged();
    }

    public bool HasIncidentCreationProvisioning()
    {
        // A CreateOnMobile of null counts as false. A missing provisioning or IRF list gives
        // false.
        IEnumerable<IRFV2> createIncidentIrfs = Provisioning?.CurrentAgencyIRFs?.Where(x => x.CreateOnMobile.GetValueOrDefault());
        return createIncidentIrfs != null && createIncidentIrfs.Any();
    }

    private void OnCommsStatusChanged(object sender, CommsStatusChange change)
    {
        if (change.NewStatus == CommsStatus.Connected && RequireReDownload)
        {
            // The flag is cleared before the download starts, so further Connected changes do not
            // start another one. A failure sets it back, and the next reconnect retries.
            RequireReDownload = false;
            _sessionService.FireAndForgetInSession(ReDownloadAsync, true);
        }
    }

    private async Task ReDownloadAsync(CancellationToken cancellationToken)
    {
        try
        {
            CADProvisioningV2 provisioning = await _cadClient.GetProvisioningAsync(cancellationToken);
            await UpdateProvisioningAsync(provisioning, cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to re-download CAD provisioning");
            RequireReDownload = true;
            // The failure is passed to the awaitable item and then rethrown to the session runner.
            _awaitableProvisioning.TryFail(ex);
            throw;
        }
    }

    /// <inheritdoc />
    public async Task LoadAsync()
    {
        try
        {
            // Only a FormatException is caught here; any other repository failure reaches the
            // caller.
            SavedCadProvisioning savedProvisioning = await _repository.TryGetAsync();
            if (savedProvisioning is null)
            {
                _logger.LogInformation("No CAD provisioning found in storage");
            }
            else
            {
                var provisioning = savedProvisioning.GetProvisioning();
                _logger.LogInformation("Loaded CAD provisioning from storage");

                await UpdateProvisioningModelAsync(provisioning, CancellationToken.None);
            }

            // When storage is empty, the provisioning stays unset and no re-download is requested;
            // only a format error requests one.
            RequireReDownload = false;
        }
        catch (FormatException ex)
        {
            _logger.LogWarning(ex, "CAD provisioning in unsupported format");
            RequireReDownload = true;
        }
    }

    /// <inheritdoc />
    public void Unload()
    {
        // After this, Provisioning and IsSet reflect an unset item until LoadAsync or an update
        // sets it again.
        _awaitableProvisioning.Reset();
    }

    private void RaiseStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
