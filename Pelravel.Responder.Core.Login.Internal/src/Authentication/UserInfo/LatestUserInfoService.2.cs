/*
 * Holds the latest signed-in user, the last online authentication time and the refresh-token flag
 * in memory under one lock. It saves them as a SavedSessionInfo through the repository and reports
 * the time and flag to the session timer. Updates and clears run one at a time through a
 * semaphore. LoadGlobalStorageAsync restores the fields from storage and then informs the timer
 * the same way.
 */
using Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;
using Pelravel.Responder.Core.Login.Internal.SessionTimer;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

public class LatestUserInfoService(
    ISessionInfoRepository sessionInfoRepository,
    IInternalSessionTimerService sessionTimerService
) : ILatestUserInfoService, IIdentitySource, IGlobalStorageComponent
{
    private readonly object _lock = new object();
    private readonly SemaphoreSlim _updateSemaphore = new SemaphoreSlim(1, 1);

    private IUser? _user;
    private DateTimeOffset _lastOnlineAuthTime;
    private bool _hasRefresh;

    public Task UpdateAsync(IUser user, IUserTokens userTokens)
    {
        // Only one update or clear runs at a time, so the memory write, timer call and save of two
        // overlapping calls cannot mix.
        return _updateSemaphore.RunAsync(() =>
        {
            lock (_lock)
            {
                _user = user;
                _lastOnlineAuthTime = userTokens.AuthenticationTime;
                _hasRefresh = userTokens.HasRefresh;
            }

            UpdateSessionTimeService();

            // A User is stored as it is; any other IUser is copied into a new User, because the
            // saved record requires that type.
            User userData = user is User existingUser ? existingUser : new User(user);

            var savedSessionInfo = new SavedSessionInfo(userData)
            {
                AccessTokenExpiration = userTokens.AccessTokenExpiration,
                LastOnlineAuthTime = userTokens.AuthenticationTime,
                HasRefreshToken = userTokens.HasRefresh
            };
            return sessionInfoRepository.PutAsync(savedSessionInfo);
        });
    }

    public Task ClearAsync()
    {
        return _updateSemaphore.RunAsync(() =>
        {
            lock (_lock)
            {
                // Only the user is dropped; the time and refresh flag keep their values, and the
                // timer is not called.
                _user = null;
            }

            return sessionInfoRepository.RemoveAsync();
        });
    }

    public IUser? User
    {
        get
        {
            lock (_lock)
            {
                return _user;
            }
        }
    }
    public DateTimeOffset LastOnlineAuthTime
    {
        get
        {
            lock (_lock)
            {
                return _lastOnlineAuthTime;
            }
        }
    }

    public async Task LoadGlobalStorageAsync()
    {
        SavedSessionInfo? sessionInfo = await sessionInfoRepository.TryGetAsync();

        lock (_lock)
        {
            _user = sessionInfo?.User;
            // With no saved record, the time becomes default and the flag false, and the timer
            // still receives these values.
            _lastOnlineAuthTime = sessionInfo?.LastOnlineAuthTime ?? default;
            _hasRefresh = sessionInfo?.HasRefreshToken ?? false;
        }

        UpdateSessionTimeService();
    }

    private void UpdateSessionTimeService()
    {
        sessionTimerService.UpdateAuthenticationTime(_lastOnlineAuthTime, _hasRefresh);
    }
}
