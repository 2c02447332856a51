/*
 * Keeps the signed-in responder's permission snapshot and hands it out through four interfaces.
 * RequestPermissionsAsync makes the gateway login call inside the user session. A success is saved
 * and then swapped in, while a 403 or 401 deletes the saved copy and swaps in a snapshot built
 * from the error body. LoadAsync rebuilds the snapshot from the saved copy, and construction and
 * Unload reset it to the empty snapshot. Swaps built from a response queue PermissionsUpdated and
 * then AgenciesUpdated on a pool thread, but resets raise nothing.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Permissions;

public partial class PermissionsService : ILoginAccessService, IAvailableAgenciesService, IPermissionService, ISessionAware
{
    private readonly ILogger<PermissionsService> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IFactory<ILoginClient> _loginClient;
    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IIdentitySource _identity;
    private readonly IUserSessionService _sessionService;
    private readonly ISavedPermissionsRepository _repository;
    /// <summary>
    /// Guards only the swap and the read of the _permissions reference, not the snapshot's
    /// contents.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Changed only by whole assignment through the Permissions property, and not null once the
    /// constructor has run.
    /// </summary>
    private Permissions _permissions;

    public PermissionsService(ILoggerFactory loggerFactory,
        IFactory<ILoginClient> loginClient,
        IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IIdentitySource identity,
        IUserSessionService sessionService,
        ISavedPermissionsRepository repository)
    {
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory.CreateLogger<PermissionsService>();
        _loginClient = loginClient;
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _identity = identity;
        _sessionService = sessionService;
        _repository = repository;

        // Sets the empty, unauthorised snapshot before any member can be read.
        ClearPermissions();
    }

    public event EventHandler PermissionsUpdated;

    public event EventHandler AgenciesUpdated;

    private Permissions Permissions
    {
        // Each public member takes the lock separately. Reading IsAuthorised and then
        // CadPermissions can therefore return parts of two different snapshots if a swap happens
        // between the two reads.
        get { lock (_lock) { return _permissions; } }
        set { lock (_lock) { _permissions = value; } }
    }

    public bool IsAuthorised => Permissions.IsAuthorised;

    public IAmsPermissions AmsPermissions => Permissions.AmsPermissions;

    public IQueryPermissions QueryPermissions => Permissions.QueryPermissions;

    public ICadPermissions CadPermissions => Permissions.CadPermissions;

    public IReadOnlyCollection<IAgency> AvailableAgencies => Permissions.AvailableAgencies.Values;

    /// <summary>
    /// A null key returns null without touching the agency lookup.
    /// </summary>
    public IAgency this[string key] => key == null ? null : Permissions.AvailableAgencies.GetValueOrDefault(key);

    /// <summary>
    /// With no signed-in user the key is null, so the result is null.
    /// </summary>
    public IAgency CurrentAgency => this[_identity.User?.Agency];

    public string CurrentAgencyName => GetAgencyName(_identity.User?.Agency);

    private ILoginClient Client => _loginClient.Create();

    public string GetAgencyName(string agencyId)
    {
        // For example, an id missing from the snapshot such as "X" returns "X", and a null id
        // returns null.
        return this[agencyId]?.Name ?? agencyId;
    }

    public Task RequestPermissionsAsync()
    {
        // Hands the private overload to RunInSessionAsync as a delegate, which receives the
        // CancellationToken that the private overload then uses.
        return _sessionService.RunInSessionAsync(RequestPermissionsAsync, true);
    }

    private async Task RequestPermissionsAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Sends the device installation id as text and the app's semantic version string.
            var result = await Client.ResponderLoginAsync(_deviceService.InstallationId.ToString(), _appInstallInfoService.GetSemanticVersionString());
            await UpdateModelAsync(result, cancellationToken);
        }
        catch (ApiException<LoginErrorResponse> e) when (e.StatusCode is (int)HttpStatusCode.Forbidden or (int)HttpStatusCode.Unauthorized)
        {
            // Only a 403 or 401 that carries a LoginErrorResponse body is handled here. Any other
            // status or exception propagates to the caller.
            await UpdateModelFromErrorAsync(e.Result, cancellationToken);
        }
    }

    private async Task UpdateModelAsync(LoginResponse response, CancellationToken cancellationToken)
    {
        // The save comes first, so if PutAsync throws, the old snapshot stays in place and no
        // event is queued.
        await _repository.PutAsync(new SavedPermissions(response, "2.0.0", true));
        SetPermissions(response, cancellationToken);
    }

    private async Task UpdateModelFromErrorAsync(LoginErrorResponse errorResponse, CancellationToken cancellationToken)
    {
        // Deleting the saved copy first stops a later LoadAsync from restoring permissions that
        // the gateway has just refused.
        await _repository.RemoveAsync();
        Permissions = Internal.Permissions.Permissions.FromErrorResponse(_loggerFactory, errorResponse);
        FireAndForgetRaiseUpdated(cancellationToken);
    }

    private void SetPermissions(LoginResponse response, CancellationToken cancellationToken)
    {
        Permissions = Internal.Permissions.Permissions.FromSuccessResponse(_loggerFactory, response);
        FireAndForgetRaiseUpdated(cancellationToken);
    }

    private void ClearPermissions()
    {
        Permissions = Internal.Permissions.Permissions.CreateEmpty(_loggerFactory);
    }

    private void FireAndForgetRaiseUpdated(CancellationToken cancellationToken)
    {
        // If the token is already cancelled, the task never starts and no handler runs. An
        // exception thrown by a handler stays in the discarded task and never reaches this caller.
        Task.Run(RaiseUpdatedUnsafe, cancellationToken);
    }

    private void RaiseUpdatedUnsafe()
    {
        // Permission listeners are always told before agency listeners.
        PermissionsUpdated?.Invoke(this, EventArgs.Empty);
        AgenciesUpdated?.Invoke(this, EventArgs.Empty);
    }

    public async Task LoadAsync()
    {
        var savedLoginResponse = await _repository.TryGetAsync();
        if (savedLoginResponse == null)
        {
            _logger.LogInformation("No user permissions found in storage");
        }
        else
        {
            try
            {
                var response = savedLoginResponse.GetResponse();
                _logger.LogInformation("Loaded loging permissions from storage");
                // Passing CancellationToken.None means a restored snapshot always notifies
                // listeners.
                SetPermissions(response, CancellationToken.None);
            }
            catch (FormatException e)
            {
                // Only FormatException is caught here. The bad data stays in storage and the
                // current snapshot is kept, while any other exception leaves LoadAsync.
                _logger.LogWarning(e, "User permissions stored in unsupported format");
            }
        }
    }

    public void Unload()
    {
        // Resets to the empty snapshot without raising an event or touching the saved copy.
        ClearPermissions();
    }
}
