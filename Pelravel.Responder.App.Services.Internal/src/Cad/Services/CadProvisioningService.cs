/*
 * Holds the dispatch setup for the session: it is loaded from local storage at startup, replaced
 * and persisted whenever a new setup arrives, and exposed both as a current value and as something
 * callers can await. An awaitable item carries the value, so waiters resume once LoadAsync,
 * UpdateProvisioningAsync or a re-download sets it. When stored data cannot be read, a flag is
 * raised, and the next switch of comms to Connected fetches the setup again from the server inside
 * the user session.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Repositories;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

/// <summary>
///     A service that manages the cad provisioning.
/// </summary>
public class CadProvisioningService : ICadProvisioningServiceInternal
{
    private readonly ILogger<ICadProvisioningService> _logger;
    private readonly ICadProvisioningRepository _repository;
    private readonly ISpecService _specService;
    private readonly ICadIdentityService _cadIdentityService;
    private readonly IUserSessionService _sessionService;
    private readonly ISimpleCadClient _cadClient;
    /// <summary>
    /// Holds the current setup; GetProvisioningAsync and WaitUntilProvisionedAsync wait on it until
    /// Set or TryFail is called.
    /// </summary>
    private readonly AwaitableItem<CadProvisioning> _awaitableProvisioning = new AwaitableItem<CadProvisioning>();
    /// <summary>
    /// Raised when the stored setup was in an unsupported format or a re-download failed. It is
    /// read and cleared from the comms event handler, so it is always accessed through
    /// RequireReDownload under _lock.
    /// </summary>
    private bool _requireReDownload;
    private readonly object _lock = new();

    /// <summary>
    ///     A service that manages the cad provisioning.
    /// </summary>
    public CadProvisioningService(ILogger<ICadProvisioningService> logger, ICadProvisioningRepository repository, ISpecService specService, ICadIdentityService cadIdentityService, IUserSessionService sessionService, ISimpleCadClient cadClient, ICommsStatusManager commsStatusManager)
    {
        _logger = logger;
        _repository = repository;
        _cadIdentityService = cadIdentityService;
        _specService = specService;
        _sessionService = sessionService;
        _cadClient = cadClient;
        commsStatusManager.StatusChanged += OnCommsStatusChanged;
    }

    /// <inheritdoc />
    public ICadProvisioning? Provisioning => _awaitableProvisioning.Value;


    /// <inheritdoc />
    public event EventHandler? StateChanged;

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
    public async Task<ICadProvisioning> GetProvisioningAsync(CancellationToken cancellationToken = default) => await _awaitableProvisioning.GetValueAsync(cancellationToken);

    /// <inheritdoc />
    public bool IsProvisioned()
    {
        var isCadProvisioned = _awaitableProvisioning.IsSet;
        // Compares with false so that an unknown spec counts as required. With no spec the left
        // side is null, and null == false is false, so only a spec with the flag explicitly off
        // waives provisioning.
        var isCadProvisioningNotRequired = _specService.AvailableSpec?.IsFeatureEnabled(FeatureFlag.CadProvisioningRequired) == false;
        var isProvisioned = isCadProvisioned || isCadProvisioningNotRequired;
        _logger.LogInformation("Cad IsProvisioned: {isProvisioned}, {isCadProvisioned}, {isCadProvisioningNotRequired}", isProvisioned, isCadProvisioned, isCadProvisioningNotRequired);
        return isProvisioned;
    }

    /// <inheritdoc />
    public async Task WaitUntilProvisionedAsync(CancellationToken cancellationToken)
    {
        var specTask = _specService.WaitForAvailableSpecAsync(cancellationToken);
        var cadProvisioningTask = GetProvisioningAsync(cancellationToken);

        // Resumes on whichever comes first: a stored setup, or a spec that may say provisioning is
        // not needed. If neither makes IsProvisioned true, it then waits for the setup alone.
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
        if (!cancellationToken.IsCancellationRequested)
        {
            // The in-memory model and the StateChanged event come before persisting, so a failing
            // PutAsync leaves the new setup active but not stored. An already cancelled token
            // skips both steps.
            UpdateProvisioningModel(dto);
            await _repository.PutAsync(new SavedCadProvisioning(dto, format: "2.0.0", isUpToDate: true));
        }
    }

    private void UpdateProvisioningModel(CADProvisioningV2 dto)
    {
        var provisioning = new CadProvisioning(dto, _cadIdentityService);
        _awaitableProvisioning.Set(provisioning);
        RaiseStateChanged();
    }

    /// <inheritdoc />
    public bool HasIncidentCreationProvisioning()
    {
        var provisioning = Provisioning;
        return provisioning != null && provisioning.CreateableIRFs.Any();
    }

    private void OnCommsStatusChanged(object? sender, CommsStatusChange change)
    {
        if (change.NewStatus == CommsStatus.Connected && RequireReDownload)
        {
            // Clears the flag and schedules one re-download, so later Connected events do nothing
            // until LoadAsync or a failed re-download raises it again.
            RequireReDownload = false;
            _sessionService.FireAndForgetInSession(ReDownloadAsync);
        }
    }

    private async Task ReDownloadAsync(CancellationToken cancellationToken)
    {
        try
        {
            var dto = await _cadClient.GetProvisioningAsync(cancellationToken);
            await UpdateProvisioningAsync(dto, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to re-download CAD provisioning");
            RequireReDownload = true;
            // Marks the awaited setup as failed with this error before rethrowing it to the
            // session's fire-and-forget runner.
            _awaitableProvisioning.TryFail(e);
            throw;
        }
    }

    /// <inheritdoc />
    public async Task LoadAsync()
    {
        try
        {
            var provisioning = await _repository.TryGetAsync();
            if (provisioning == null)
            {
                // When nothing is stored, the awaitable stays unset, so waiters keep waiting until
                // an update arrives; no re-download is requested in this case.
                _logger.LogInformation("No CAD provisioning found in storage");
            }
            else
            {
                var dto = provisioning.GetProvisioning();
                _logger.LogInformation("Loaded CAD provisioning from storage");
                UpdateProvisioningModel(dto);
            }

            RequireReDownload = false;
        }
        catch (Exception e) when (e is FormatException or JsonSerializationException)
        {
            // Only unreadable stored data triggers a re-download at the next Connected status; any
            // other exception propagates to the caller.
            _logger.LogWarning(e, "CAD provisioning in unsupported format");
            RequireReDownload = true;
        }
    }

    /// <inheritdoc />
    public void Unload()
    {
        // Drops the held setup for the ended session; a later LoadAsync or update sets it again.
        _awaitableProvisioning.Reset();
    }

    private void RaiseStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
