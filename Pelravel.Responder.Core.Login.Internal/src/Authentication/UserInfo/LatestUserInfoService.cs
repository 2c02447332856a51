/*
 * Keeps the most recently signed-in user and their last online authentication time in memory,
 * mirrors them to the session info repository, and passes the authentication time and refresh
 * availability to the session timer. UpdateAsync writes new values under the lock, pushes them to
 * the timer, then saves a snapshot. LoadGlobalStorageAsync restores the same fields from storage
 * and also pushes them to the timer. ClearAsync drops the user and removes the saved record, while
 * readers get User and LastOnlineAuthTime through the same lock.
 */
using Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;
using Pelravel.Responder.Core.Login.Internal.SessionTimer;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

public class LatestUserInfoService : ILatestUserInfoService, IIdentitySource, IGlobalStorageComponent
{
    private readonly ISessionInfoRepository _sessionInfoRepository;
    private readonly IInternalSessionTimerService _sessionTimerService;
    private readonly object _lock = new object();
    private readonly SemaphoreSlim _updateSemaphore = new SemaphoreSlim(1, 1);

    private IUser? _user;
    private DateTimeOffset _lastOnlineAuthTime;
    private bool _hasRefresh;

    public LatestUserInfoService(ISessionInfoRepository sessionInfoRepository,
        IInternalSessionTimerService sessionTimerService)
    {
        _sessionInfoRepository = sessionInfoRepository;
        _sessionTimerService = sessionTimerService;
    }

    public Task UpdateAsync(IUser? user, IUserTokens userTokens)
    {
        // The semaphore lets only one update run at a time, so the memory write, timer update and
        // save of two overlapping calls don't interleave.
        return _updateSemaphore.RunAsync(() =>
        {
            lock (_lock)
            {
                _user = user;
                _lastOnlineAuthTime = userTokens.AuthenticationTime;
                _hasRefresh = userTokens.HasRefresh;
            }

            UpdateSessionTimeService();

            // The saved record needs a concrete User, so an IUser of any other type is wrapped by
            // constructing a new User from it.
            var savedSessionInfo = new SavedSessionInfo(
                (user as User ?? new User(user))
            )
            {
                AccessTokenExpiration = userTokens.AccessTokenExpiration,
                LastOnlineAuthTime = userTokens.AuthenticationTime,
                HasRefreshToken = userTokens.HasRefresh
            };


            return _sessionInfoRepository.PutAsync(savedSessionInfo);
        });
    }

    public Task ClearAsync()
    {
        return _updateSemaphore.RunAsync(() =>
        {
            lock (_lock)
            {
                _user = null;
            }

            return _sessionInfoRepository.RemoveAsync();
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
        var sessionInfo = await _sessionInfoRepository.TryGetAsync();
        lock (_lock)
        {
            _user = sessionInfo?.User;
            // When nothing was saved, the time falls back to default and refresh to false, and the
            // timer receives those values.
            _lastOnlineAuthTime = sessionInfo?.LastOnlineAuthTime ?? default;
            _hasRefresh = sessionInfo?.HasRefreshToken ?? false;
        }

        UpdateSessionTimeService();
    }

    private void UpdateSessionTimeService()
    {
        _sessionTimerService.UpdateAuthenticationTime(_lastOnlineAuthTime, _hasRefresh);
    }
}
