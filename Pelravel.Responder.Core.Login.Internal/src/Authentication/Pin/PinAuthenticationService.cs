using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Models.PinInfo;
using Pelravel.Responder.Core.Login.Internal.PinHasher;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Security;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Pin;

public class PinAuthenticationService : IPinAuthenticationService {
    /// <summary>
    /// Failed attempts after which the pin is reset
    /// </summary>
    private const int MaxFailures = 10;

    /// <summary>
    /// Failed attempts after which pin entry is locked for a while
    /// </summary>
    private const int LockFailures = 5;

    /// <summary>
    /// Logger
    /// </summary>
    private readonly ILogger<PinAuthenticationService> _logger;

    /// <summary>
    /// Pin hasher
    /// </summary>
    private readonly IPinHasher _pinHasher;

    /// <summary>
    /// Global user pin history repository
    /// </summary>
    private readonly IUserPinInfoRepository _globalUserPinHistoryRepository;

    /// <summary>
    /// Time provider for controlling the clock
    /// </summary>
    private readonly ITimeProvider _timeProvider;

    /// <summary>
    /// Pin info access lock
    /// </summary>
    private readonly SemaphoreSlim _lock;

    /// <summary>
    /// How long pin entry stays locked
    /// </summary>
    private static readonly TimeSpan _lockTime = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Constructor
    /// </summary>
    public PinAuthenticationService(
        ILogger<PinAuthenticationService> logger,
        IPinHasher pinHasher,
        IUserPinInfoRepository globalUserPinHistoryRepository,
        ITimeProvider timeProvider) {
        _logger = logger;
        _pinHasher = pinHasher;
        _globalUserPinHistoryRepository = globalUserPinHistoryRepository;
        _timeProvider = timeProvider;
        _lock = new SemaphoreSlim(1, 1);
    }

    /// <summary>
    /// Get authentication lock info
    /// </summary>
    public async Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync(string userId) {
        var userPinInfo = await GetUserPinInfoAsync(userId);
        return CreateAuthenticationLockInfo(userPinInfo);
    }

    /// <summary>
    /// Reset failed pin attempts
    /// </summary>
    public async Task ResetFailedPinAttemptsAsync(string userId) {
        var userPinInfo = await GetUserPinInfoAsync(userId);
        if (userPinInfo != null) {
            userPinInfo.ResetFails();
            await SaveUserPinInfoAsync(userPinInfo);
        }
    }

    /// <summary>
    /// Check if authentication is available
    /// </summary>
    public async Task<bool> IsAuthenticationAvailableAsync(string userId) {
        var userPinInfo = await GetUserPinInfoAsync(userId);
        return userPinInfo?.CurrentPin != null;
    }

    /// <summary>
    /// Authenticate with pin
    /// </summary>
    public async Task<AuthenticationResult> AuthenticateAsync(string userId, string pin) {
        var result = new AuthenticationResult();

        // Validate pin
        if (string.IsNullOrWhiteSpace(pin)) {
            result.ErrorType = LoginErrorType.EmptyPin;
            result.Success = false;
            return result;
        }

        // Check pin info
        var userPinInfo = await GetUserPinInfoAsync(userId);
        if (userPinInfo == null) {
            result.ErrorType = LoginErrorType.AuthenticationError;
            result.Success = false;
            return result;
        }

        if (IsSavedPin(userPinInfo, pin)) {
            userPinInfo.ResetFails();
            result.Success = true;
        }
        else {
            userPinInfo.FailedAttempts++;
            if (userPinInfo.FailedAttempts >= MaxFailures) {
                result.ErrorType = LoginErrorType.TooManyPinAttempts;
                userPinInfo.ResetCurrentPin();
                await SaveUserPinInfoAsync(userPinInfo);
            }
            else {
                result.ErrorType = LoginErrorType.IncorrectPin;
                if (userPinInfo.FailedAttempts % LockFailures == 0) {
                    userPinInfo.UnlockDate = (_timeProvider.GetLocalNow() + _lockTime).DateTime;
                }
                else {
                    userPinInfo.UnlockDate = null;
                }

                result.LockInfo = CreateAuthenticationLockInfo(userPinInfo);
                result.Success = false;
            }
        }

        await SaveUserPinInfoAsync(userPinInfo);
        return result;
    }

    /// <summary>
    /// Reset pin
    /// </summary>
    public async Task ResetPinAsync(string userId) {
        var userPinInfo = await GetUserPinInfoAsync(userId);
        if (userPinInfo != null) {
            userPinInfo.ResetCurrentPin();
            await SaveUserPinInfoAsync(userPinInfo);
        }
    }

    /// <summary>
    /// Check if pin is the saved pin
    /// </summary>
    private bool IsSavedPin(UserPinInfo pinHistory, string pin) {
        return pinHistory.CurrentPin != null && pin != null && _pinHasher.Check(pinHistory.CurrentPin.EncodedValue, pin).validPin;
    }

    /// <summary>
    /// Create authentication lock info
    /// </summary>
    private AuthenticationLockInfo CreateAuthenticationLockInfo(UserPinInfo? userPinInfo) {
        var lockInfo = new AuthenticationLockInfo();
        if (userPinInfo != null) {
            var overallFailures = userPinInfo.FailedAttempts;
            var recentFailures = overallFailures % LockFailures;

            lockInfo.AccessAttemptsRemaining = LockFailures - recentFailures;
            lockInfo.UnlockDate = userPinInfo.UnlockDate;
        }

        return lockInfo;
    }

    /// <summary>
    /// Save user pin info
    /// </summary>
    private Task SaveUserPinInfoAsync(UserPinInfo userPinHistory) {
        return _lock.RunAsync(() => SaveUserPinInfoUnsafeAsync(userPinHistory));
    }

    /// <summary>
    /// Save user pin info
    /// </summary>
    private async Task SaveUserPinInfoUnsafeAsync(UserPinInfo userPinHistory) {
        try {
            await _globalUserPinHistoryRepository.PutAsync(userPinHistory);
        }
        catch (Exception e) {
            _logger.LogError(e, "Error saving user pin info");
        }
    }

    /// <summary>
    /// Get user pin info
    /// </summary>
    private Task<UserPinInfo> GetUserPinInfoAsync(string userId) {
        return _lock.RunAsync(() => GetUserPinInfoUnsafeAsync(userId));
    }

    /// <summary>
    /// Get user pin info
    /// </summary>
    private async Task<UserPinInfo> GetUserPinInfoUnsafeAsync(string userId) {
        UserPinInfo pinInfo = null;
        try {
            pinInfo = await _globalUserPinHistoryRepository.TryGetAsync(userId);
        }
        catch (Exception e) {
            _logger.LogError(e, "Error retrieving user pin info");
        }

        if (pinInfo != null && pinInfo.UserId != userId) {
            _logger.LogError("Could not load pin, expected UserId {expected} but found {found}", userId, pinInfo.UserId);
            throw new ResponderSecurityException("Unable to load pin");
        }

        return pinInfo;
    }
}
