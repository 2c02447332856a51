using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.Models.Tokens;
using Pelravel.Responder.Core.Login.Internal.SessionTimer;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

/// <summary>
/// Session user info = OidcUserInfo + additional storage + comms status
/// </summary>
public class SessionUserInfo : ISessionUserInfo {
    /// <summary>
    /// Logger
    /// </summary>
    private readonly ILogger<SessionUserInfo> _logger;

    /// <summary>
    /// The OIDC settings
    /// </summary>
    private readonly IOptions<OidcSettings> _oidcSettings;

    /// <summary>
    /// User token repository
    /// </summary>
    private readonly IUserTokensRepository _userTokenRepository;

    /// <summary>
    /// Latest user info
    /// </summary>
    private readonly ILatestUserInfoService _latestUserInfoService;

    /// <summary>
    /// OIDC client service
    /// </summary>
    private readonly IOidcClientService _clientService;

    /// <summary>
    /// Comms status manager
    /// </summary>
    private readonly ICommsStatusManager _commsStatusManager;

    /// <summary>
    /// Session timer service
    /// </summary>
    private readonly IInternalSessionTimerService _sessionTimerService;

    /// <summary>
    /// Critical-section lock
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Semaphore for sessions
    /// </summary>
    private readonly SemaphoreSlim _getTokensSemaphore = new(1, 1);

    /// <summary>
    /// Correlation id
    /// </summary>
    private readonly string _correlationId = Guid.NewGuid().ToString();

    /// <summary>
    /// The user info state
    /// </summary>
    private UserInfoState _state;

    /// <summary>
    /// The user
    /// </summary>
    private IUser? _user;

    /// <summary>
    /// The user tokens
    /// </summary>
    private OidcUserTokens _userTokens;

    /// <summary>
    /// The tokens (thread safe)
    /// </summary>
    private OidcUserTokens Tokens {
        get {
            lock (_lock) {
                return _userTokens;
            }
        }
        set {
            lock (_lock) {
                _userTokens = value;
            }
        }
    }

    /// <summary>
    /// The user info state
    /// </summary>
    private UserInfoState State {
        get {
            lock (_lock) {
                return _state;
            }
        }
        set {
            lock (_lock) {
                _state = value;
            }
        }
    }

    /// <summary>
    /// The user
    /// </summary>
    private IUser User {
        get {
            lock (_lock) {
                return _user!;
            }
        }
        set {
            lock (_lock) {
                _user = value;
            }
        }
    }

    public string CurrentIdentityToken => Tokens?.IdentityToken;

    /// <summary>
    ///     Constructor
    /// </summary>
    public SessionUserInfo(
        ILogger<SessionUserInfo> logger,
        IOptions<OidcSettings> oidcSettings,
        IUserTokensRepository userTokenRepository,
        ILatestUserInfoService latestUserInfoService,
        IOidcClientService clientService,
        ICommsStatusManager commsStatusManager,
        IInternalSessionTimerService sessionTimerService) {
        _logger = logger;
        _oidcSettings = oidcSettings;
        _userTokenRepository = userTokenRepository;
        _latestUserInfoService = latestUserInfoService;
        _clientService = clientService;
        _commsStatusManager = commsStatusManager;
        _sessionTimerService = sessionTimerService;
    }

    /// <summary>
    /// Creates session user info for some oidc login result
    /// </summary>
    public void InitializeFromOidcLogin(IOidcLoginResult loginResult, CancellationToken cancellationToken) {
        var user = loginResult.User;
        var newTokens = new OidcUserTokens(_oidcSettings, loginResult);

        using (_logger.NewScope(s =>
                   s.UserTokensWithExpiry(newTokens)
                       .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                       .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime)
                       .AddProperty("loginUserName", user.Username)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId))) {
            _logger.LogInformation("Initialising session user info from OIDC login");
            lock (_lock) {
                _user = user;
                _userTokens = newTokens;
                _state = UserInfoState.PendingFromOidc;
            }
        }
    }

    /// <summary>
    /// Creates session user info for a pin login
    /// NOTE: user and tokens are not given and will be loaded from storage on session started
    /// </summary>
    public void InitializeFromPinLogin() {
        using (_logger.NewScope(s =>
                   s.AddProperty("sessionUserInfoCorrelationId", _correlationId))) {
            _logger.LogInformation("Initialising session user info from PIN login");
            _state = UserInfoState.PendingFromPin;
        }
    }

    /// <summary>
    ///     Updates user info and tokens for some oidc login result
    /// </summary>
    public async Task UpdateFromOidcLoginAsync(IOidcLoginResult loginResult, CancellationToken cancellationToken) {
        var user = loginResult.User;
        var newTokens = new OidcUserTokens(_oidcSettings, loginResult);

        using (_logger.NewScope(s =>
                   s.UserTokensWithExpiry(newTokens)
                       .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                       .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime)
                       .AddProperty("loginUserName", user.Username)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId))) {
            _logger.LogInformation("Updating session user info from OIDC login");
            lock (_lock) {
                _user = user;
                _userTokens = newTokens;
                _state = UserInfoState.PendingFromOidc;
            }

            await SaveStateToStorageAsync();
        }
    }

    /// <summary>
    ///     Gets tokens - locking is not part of the function interface
    /// </summary>
    public Task<IUserTokens> GetTokensAsync(CancellationToken cancellationToken) {
        return _getTokensSemaphore.RunAsync(GetTokensUnsafeAsync, cancellationToken);
    }

    /// <summary>
    ///     Gets tokens - locking is not part of the function interface
    /// </summary>
    private async Task<IUserTokens> GetTokensUnsafeAsync(CancellationToken cancellationToken) {
        var existingTokens = Tokens;

        using (_logger.NewScope(s =>
                   s.UserTokensWithExpiry(existingTokens)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId)
                       .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                       .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime))) {
            // If token is valid, return existing tokens
            if (existingTokens.IsAccessValid) {
                _logger.LogDebug("Existing access token valid: {tokenCorrelationId}", existingTokens.CorrelationId);
                return existingTokens;
            }

            // Check refresh
            if (_sessionTimerService.IsRefreshValid && existingTokens.HasRefresh) {
                _logger.LogInformation("Refreshing invalid token: {tokenCorrelationId}", existingTokens.CorrelationId);

                // Refresh tokens
                var refreshResult = await _clientService.RefreshTokensAsync(existingTokens, cancellationToken);

                // Handle error
                if (refreshResult.IsError) {
                    _logger.LogError("Error refreshing token {refreshError}, {refreshErrorType}", refreshResult!.Error, refreshResult.ErrorType);

                    // Handle invalid token error
                    if (refreshResult.ErrorType == IOidcResult.ResultErrorType.Failure) {
                        await InvalidateTokensUnsafeAsync(cancellationToken);
                    }
                    // Refresh failed because of connectivity - say comms is offline
                    else {
                        _commsStatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
                    }

                    return existingTokens;
                }

                // Create copy with new refresh tokens data
                var newTokens = existingTokens.CreateRefreshedTokens(refreshResult);

                // Save new tokens
                using (_logger.NewScope(s => s.UserTokensWithExpiry(newTokens)
                           .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                           .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime))) {
                    _logger.LogInformation("Refreshed tokens: new tokens {newTokenCorrelationId} obtained using {oldTokenCorrelationId}", newTokens.CorrelationId,
                        existingTokens.CorrelationId);

                    Tokens = newTokens;
                    await SaveStateToStorageAsync();
                    return newTokens;
                }
            }

            // Refresh is not valid - do nothing, return existing tokens
            _logger.LogInformation("Refresh token expired: {tokenCorrelationId}", existingTokens.CorrelationId);
            _commsStatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.AuthenticationFailure);
            return existingTokens;
        }
    }

    /// <summary>
    ///     This will invalidate the access token effectively forcing a new refresh
    /// </summary>
    public Task InvalidateTokensAsync(CancellationToken cancellationToken) {
        return _getTokensSemaphore.RunAsync(InvalidateTokensUnsafeAsync, cancellationToken);
    }


    /// <summary>
    ///     This will invalidate the access token effectively forcing a new refresh
    /// </summary>
    public async Task<IUserTokens> InvalidateTokensUnsafeAsync(CancellationToken cancellationToken) {
        // Get existing tokens
        var existingTokens = Tokens;
        using (_logger.NewScope(s =>
                   s.UserTokensWithExpiry(existingTokens)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId)
                       .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                       .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime))) {
            _logger.LogInformation("Invalidating tokens");

            // Create invalidated copy of the tokens
            var newTokens = existingTokens.CreateInvalidatedTokens();

            // Save new tokens
            using (_logger.NewScope(s => s.UserTokensWithExpiry(newTokens)
                       .AddProperty("tokenIsRefreshValid", _sessionTimerService.IsRefreshValid)
                       .AddProperty("tokenSessionExpiration", _sessionTimerService.SessionExpiryTime))) {
                _logger.LogInformation("Invalidated tokens: new tokens {newTokenCorrelationId} obtained using {oldTokenCorrelationId}", newTokens.CorrelationId,
                    existingTokens.CorrelationId);
                Tokens = newTokens;
                _commsStatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.AuthenticationFailure);
                await SaveStateToStorageAsync();
                return newTokens;
            }
        }
    }

    /// <summary>
    /// Activates the session user info
    /// </summary>
    public async Task ActivateAsync() {
        var state = State;
        using (_logger.NewScope(s =>
                   s.AddProperty("sessionUserInfoCorrelationId", _correlationId)
                       .AddProperty("sessionUserInfoState", state))) {
            _logger.LogInformation("Session user info - activate");

            if (state == UserInfoState.PendingFromOidc) {
                // Update latest user info
                await _latestUserInfoService.UpdateAsync(_user!, _userTokens);
            }
        }
    }

    /// <summary>
    /// Call when a session starts
    /// </summary>
    public async Task OnSessionStartedAsync() {
        var state = State;
        using (_logger.NewScope(s =>
                   s.AddProperty("sessionUserInfoCorrelationId", _correlationId)
                       .AddProperty("sessionUserInfoState", state))) {
            _logger.LogInformation("Session user info - on session started");

            switch (state) {
                case UserInfoState.PendingFromOidc:
                    await SaveStateToStorageAsync();
                    break;

                case UserInfoState.PendingFromPin:
                    await LoadStateFromStorageAsync();
                    break;
            }

            State = UserInfoState.Started;
        }
    }

    /// <summary>
    /// Saves state
    /// </summary>
    private async Task SaveStateToStorageAsync() {
        var user = User;
        var tokens = Tokens;
        using (_logger.NewScope(s =>
                   s.UserTokens(tokens)
                       .AddProperty("sessionUserName", user.Username)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId))) {
            _logger.LogInformation("Saving session user info");
            await _latestUserInfoService.UpdateAsync(user, tokens);
            var savedUserTokens = new SavedUserTokens(tokens);
            await _userTokenRepository.PutAsync(savedUserTokens);
        }
    }

    /// <summary>
    /// Loads state
    /// </summary>
    private async Task LoadStateFromStorageAsync() {
        var user = _latestUserInfoService.User;
        var savedTokens = await _userTokenRepository.TryGetAsync();
        var tokens = new OidcUserTokens(_oidcSettings, savedTokens);
        using (_logger.NewScope(s =>
                   s.UserTokens(tokens)
                       .AddProperty("sessionUserName", user.Username)
                       .AddProperty("sessionUserInfoCorrelationId", _correlationId))) {
            _logger.LogInformation("Loading session user info");
            User = user;
            Tokens = tokens;
        }
    }

    /// <summary>
    /// The user info state
    /// </summary>
    private enum UserInfoState {
        PendingFromOidc,
        PendingFromPin,
        Started
    }
}
