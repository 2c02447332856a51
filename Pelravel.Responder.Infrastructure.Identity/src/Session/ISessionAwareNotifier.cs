/*
 * Declares Notify methods mirroring the ISessionAware hooks in lifecycle order, from session
 * starting through session ended, then logging out; only the provisioning load takes a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Session;

public interface ISessionAwareNotifier
{
    void NotifySessionStarting();

    Task NotifyLoadIdentityAsync();

    Task NotifyLoadCoreAsync();

    Task NotifyLoadAsync();

    Task NotifyLoadProvisioningAwareAsync(CancellationToken token);

    void NotifyLoadingComplete();

    void NotifySessionStarted();

    void NotifySessionEnding();

    Task NotifyUnloadIdentityAsync();

    Task NotifyUnloadCoreAsync();

    Task NotifyUnloadAsync();

    void NotifySessionEnded();

    Task NotifyLoggingOut();
}
