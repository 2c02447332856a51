/*
 * Tracks whether the user's PIN is provisioned, delegating checks and provisioning to the PIN
 * service and recording the outcome in an awaitable condition that other code can wait on. A
 * successful provision, or a check that finds the PIN provisioned, sets the condition; a check
 * that finds provisioning required resets it. Each session starts with it reset and ends with it
 * cancelled.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Infrastructure.Identity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

namespace Pelravel.Responder.Core.Login.Internal.UserProvisioning;

public class UserProvisioningService(IPinProvisioningService pinProvisioningService) : IUserProvisioningService, IUserProvisioningChecker, ISessionAware
{
    private readonly AwaitableCondition _isUserProvisioningComplete = new();

    public async Task<bool> ProvisionPinAsync(string pin)
    {
        var provisioned = await pinProvisioningService.ProvisionPinAsync(pin);
        if (provisioned)
        {
            _isUserProvisioningComplete.TrySet();
        }
        
        return provisioned;
    }

    public async Task<bool> IsPinProvisionedAsync()
    {
        var requiresPinProvisioning = await pinProvisioningService.RequiresPinProvisioning();
        var provisioned = !requiresPinProvisioning;
        
        if (provisioned)
        {
            _isUserProvisioningComplete.TrySet();
        }
        else if (_isUserProvisioningComplete.IsSet)
        {
            // Resetting only when it is already set means a PIN that now needs provisioning makes
            // waiters block again.
            _isUserProvisioningComplete.Reset();
        }

        return provisioned;
    }

    public async Task<bool> RequireUserProvisioningAsync()
    {
        return !(await IsPinProvisionedAsync());
    }

    public async Task WaitUntilUserProvisioningCompleteAsync(CancellationToken cancellationToken)
    {
        // Returns at once when the condition is already set, without touching the token.
        if (!_isUserProvisioningComplete.IsSet)
        {
            await _isUserProvisioningComplete.WaitUntilCompleteAsync(cancellationToken);
        }
    }

    public void SessionStarting()
    {
        _isUserProvisioningComplete.Reset();
    }

    public void SessionEnding()
    {
        _isUserProvisioningComplete.Cancel();
    }
}
