/*
 * Holds the current permission snapshot for the signed-in responder and exposes it through several
 * service interfaces. A snapshot comes from a login response, from the saved copy read by
 * LoadAsync, or from an error response. Success responses are saved to the repository, while error
 * responses remove the saved copy. Each of these replacements raises PermissionsUpdated and then
 * AgenciesUpdated on a pool thread; a reset does not. Construction and Unload reset to the empty,
 * unauthorised snapshot, so the members never see a null snapshot.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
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
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Login.Internal.Permissions;

/// <summary>
/// A class for retrieving, storing, and notifying that global permissions have been updated.
/// </summary>
/// <seealso cref="IPermissionService" />
/// <seealso cref="ILoginAccessService" />
public partial class PermissionsService
    : ILoginAccessService, IAvailableAgenciesService, IPermissionService, ISessionAware
{
    private readonly ILogger<PermissionsService> _logger;
    private readonly ILoggerFactory _loggerFactory;

    private readonly IFactory<ILoginClient> _loginClient;
    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IApplicationInfo _appInfo;
    private readonly IIdentitySource _identity;
    private readonly IUserSessionService _sessionService;

    private readonly ISavedPermissionsRepository _repository;

    /// <summary>
    /// Always replaced as a whole, never changed in place, and read or written only through the
    /// locked property below.
    /// </summary>
    private Permissions _permissions;

    public event EventHandler PermissionsUpdated;
    public event EventHandler AgenciesUpdated;

    private readonly object _lock = new();

    public PermissionsService(
        ILoggerFactory loggerFactory,
        IFactory<ILoginClient> loginClient,
        IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IApplicationInfo appInfo,
        IIdentitySource identity,
        IUserSessionService sessionService,
        ISavedPermissionsRepository repository)
    {
        _loggerFactory = loggerFactory;

        _logger = loggerFactory.CreateLogger<PermissionsService>();

        _loginClient = loginClient;
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _appInfo = appInfo;
        _identity = identity;
        _sessionService = sessionService;
        _repository = repository;

        // Gives every member a non-null, unauthorised snapshot from the start.
        ClearPermissions();
    }

    private Permissions Permissions
    {
        get
        {
            // The lock covers only the swap of the reference. Each public member reads the
            // snapshot afresh, so two reads in a row can see different snapshots if an update
            // lands between them.
            lock (_lock)
            {
                return _permissions;
            }
        }

        set
        {
            lock (_lock)
            {
                _permissions = value;
            }
        }
    }

    public bool IsAuthorised => Permissions.IsAuthorised;
    public PermissionErrorCode? ErrorCode => Permissions.ErrorCode;
    public bool RequireSerialNumbers => Permissions.RequireSerialNumbers;
    public bool AllowViewBOLOs => Permissions.AllowViewBOLOs;
    public IAmsPermissions AmsPermissions => Permissions.AmsPermissions;
    public IQueryPermissions QueryPermissions => Permissions.QueryPermissions;
    public ICadPermissions CadPermissions => Permissions.CadPermissions;
    public ICameraPermissions CameraPermissions => Permissions.CameraPermissions;
    public IEsriSecrets EsriSecrets => Permissions.EsriSecrets;
    public INoteConfig NoteConfig => Permissions.NoteConfig;

    public IReadOnlyCollection<IAgency> AvailableAgencies => Permissions.AvailableAgencies.Values;

    /// <summary>
    /// A null key or an unknown agency id returns null; that includes agencies dropped as archived
    /// when the snapshot was built.
    /// </summary>
    public IAgency this[string key] => (key != null) ? Permissions.AvailableAgencies.GetValueOrDefault(key) : null;
    public IAgency CurrentAgency => this[_identity.User?.Agency];
    public string CurrentAgencyName => GetAgencyName(_identity.User?.Agency);

    /// <summary>
    /// Asks the factory for a client on every access.
    /// </summary>
    private ILoginClient Client => _loginClient.Create();

    /// <summary>
    /// Falls back to the raw id when the agency is not in the snapshot.
    /// </summary>
    public string GetAgencyName(string agencyId) => this[agencyId]?.Name ?? agencyId;

    public Task RequestPermissionsAsync() => _sessionService.RunInSessionAsync(RequestPermissionsAsync);

    /// <summary>
    /// Asks the gateway for the signed-in user's permissions in the current agency. A refusal
    /// (403 or 401) carries the allowed agencies and a reason, and replaces the snapshot with an
    /// unauthorised one; any other failure propagates.
    /// </summary>
    private async Task RequestPermissionsAsync(CancellationToken cancellationToken)
    {
        try
        {
            var request = new LoginRequest
            {
                DeviceId = _deviceService.DeviceInfo.Id,
                AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
                Agency = _identity.User?.Agency
            };
            var response = await Client.LoginV2Async(request, cancellationToken);
            await UpdateModelAsync(response, cancellationToken);
        }
        catch (ApiException<V2LoginErrorResponse> e) when (e.StatusCode is HttpStatusCode.Forbidden or HttpStatusCode.Unauthorized)
        {
            await UpdateModelFromErrorAsync(e.Result, cancellationToken);
        }
    }

    private async Task UpdateModelAsync(LoginV2Response response, CancellationToken cancellationToken)
    {
        // The save comes before the in-memory swap, so if the save throws, the previous snapshot
        // stays and no event is raised.
        await _repository.PutAsync(new SavedPermissions(response));

        SetPermissions(response, cancellationToken);
    }

    private async Task UpdateModelFromErrorAsync(V2LoginErrorResponse errorResponse, CancellationToken cancellationToken)
    {
        // Removes the saved copy so a later LoadAsync cannot restore permissions from before the
        // failed login.
        await _repository.RemoveAsync();

        // The left side is the property. On the right, Permissions resolves to the class, and its
        // static factory builds the snapshot.
        this.Permissions = Permissions.FromErrorResponse(_loggerFactory, errorResponse);

        FireAndForgetRaiseUpdated(cancellationToken);
    }

    private void SetPermissions(LoginV2Response response, CancellationToken cancellationToken)
    {
        Permissions = Permissions.FromSuccessResponse(_loggerFactory, response);

        FireAndForgetRaiseUpdated(cancellationToken);
    }

    private void ClearPermissions()
    {
        this.Permissions = Permissions.CreateEmpty(_loggerFactory);
    }

    private void FireAndForgetRaiseUpdated(CancellationToken cancellationToken)
    {
        // Handlers run on a pool thread, not the caller's thread. If the token is already
        // cancelled they do not run at all, and the caller never sees an exception a handler
        // throws.
        Task.Run(RaiseUpdatedUnsafe, cancellationToken);
    }

    private void RaiseUpdatedUnsafe()
    {
        // The order is fixed: permission listeners are told before agency listeners.
        PermissionsUpdated?.Invoke(this, EventArgs.Empty);
        AgenciesUpdated?.Invoke(this, EventArgs.Empty);
    }

    public async Task LoadAsync()
    {
        var savedPermissions = await _repository.TryGetAsync();
        // With no saved copy, the current snapshot stays and no event is raised.
        if (savedPermissions is null)
        {
            _logger.LogInformation("No user permissions found in storage");
            return;
        }

        try
        {
            var response = savedPermissions.GetResponse();

            _logger.LogInformation("Loaded loging permissions from storage");

            // A stored response is treated like a fresh one, so listeners are told. Passing
            // CancellationToken.None means the events are never skipped.
            SetPermissions(response, CancellationToken.None);
        }
        catch (Exception exception) when (exception is FormatException or JsonSerializationException)
        {
            // Undecodable saved data is logged and left in storage, and the current snapshot is
            // kept.
            _logger.LogWarning(exception, "User permissions stored in unsupported format");
        }
    }

    public void Unload()
    {
        // Resets to the empty snapshot without raising any event.
        ClearPermissions();
    }
}

/// <summary>
/// Maps state-link query authentication settings from the login response onto configuration-model
/// types.
/// </summary>
internal static class StateLinkAuthenticationExtensions
{
    /// <summary>
    /// queryPermission.StateAuth must not be null, but its AuthType may be.
    /// </summary>
    public static StateLinkAuthenticationInfo ToStateLinkAuthenticationInfo(this QueryPermission queryPermission)
    {
        return new()
        {
            InterfaceName = queryPermission.Interface,
            Type = queryPermission.StateAuth.AuthType.ToStateLinkAuthenticationType(),
        };
    }

    public static Configuration.Models.Permissions.StateLinkAuthenticationType ToStateLinkAuthenticationType(
        this StateAuthAuthType? authType)
    {
        // Null and None both map to None. Any value not listed here throws
        // ArgumentOutOfRangeException.
        return authType switch
        {
            null => Configuration.Models.Permissions.StateLinkAuthenticationType.None,

            StateAuthAuthType.None
                => Configuration.Models.Permissions.StateLinkAuthenticationType.None,

            StateAuthAuthType.NameAndPhoneNumber
                => Configuration.Models.Permissions.StateLinkAuthenticationType.PinAndToken,

            StateAuthAuthType.PhoneNumber
                => Configuration.Models.Permissions.StateLinkAuthenticationType.Password,

            _ => throw new ArgumentOutOfRangeException(nameof(authType), authType, null)
        };
    }
}
