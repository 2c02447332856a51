/*
 * Gathers the sign-out participants from a factory, sorts them by Order, subscribes to their state
 * changes and folds their states into one aggregate State, raising StateChanged only when that
 * aggregate changes. Reset destroys the current participants before acquiring a fresh set. The
 * constructor also runs Reset, so SignOutAware is filled before any notify call.
 * NotifyStartSignOut asks participants to start in order and stops at the first that declines,
 * while NotifyStopSignOut tells every participant to stop.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Sync;

/// <summary>
///     Transient service that watches all <see cref="ISignOutAware"/> registered objects and consolidates their state
/// </summary>
/// <remarks>
///     The service should be used only within the context of sign-out operation and should be requested in transient service scope to make sure
///     the monitoring works only during the sign-out operation
/// </remarks>
public class SignOutAwareService : BaseViewModel, ISignOutAwareService
{
    private readonly ILogger<SignOutAwareService> _logger;
    /// <summary>
    /// Create is called on every Reset, so each reset works with a newly produced set of
    /// participants.
    /// </summary>
    private readonly IFactory<IEnumerable<ISignOutAware>> _signOutAwareFactory;
    private SignOutState _state;

    public SignOutAwareService(ILogger<SignOutAwareService> logger,
            IFactory<IEnumerable<ISignOutAware>> signOutAwareFactory)
    {
        _logger = logger;
        _signOutAwareFactory = signOutAwareFactory;
        // SignOutAware is still null here, so Reset skips the destroy step and only builds and
        // subscribes the first set.
        Reset();
    }

    public IReadOnlyList<ISignOutAware> SignOutAware { get; private set; }

    public event EventHandler StateChanged;

    public SignOutState State
    {
        get => _state; set
        {
            // StateChanged is raised only when SetProperty returns true, so repeated updates to
            // the same aggregate raise no event.
            if (SetProperty(ref _state, value))
                StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Reset()
    {
        _logger.LogInformation("Resetting sign-out aware service");

        // destroy current 
        SignOutAware?.ForEach(DestroySignOutAware);
        // acquire collection instance
        SignOutAware = _signOutAwareFactory
            .Create()
            .OrderBy(x => x.Order)
            .ToList();

        // init all aware objects
        SignOutAware.ForEach(InitSignOutAware);

        // This runs after every participant is subscribed. An empty set yields Complete.
        UpdateState();
    }

    public void NotifyStopSignOut()
    {
        _logger.LogInformation("Stopping sign out");

        // notify objects that support sign-out progress
        SignOutAware?.ForEach(x => x.NotifyStopSignOut());
    }


    /// <summary>
    /// For participants ordered A, B, C, if B returns false then C is never asked. There is no null
    /// check here, so this relies on the constructor's Reset having filled SignOutAware.
    /// </summary>
    public void NotifyStartSignOut(bool skipRequested)
    {
        _logger.LogInformation("Starting sign out");

        // look for first that doesn't support sign-out progress - then break
        foreach (var signOutAware in SignOutAware)
        {
            var started = signOutAware.TryStartSignOut(skipRequested);
            if (!started)
            {
                break;
            }
        }
    }


    private void InitSignOutAware(ISignOutAware aware)
    {
        aware.StateChanged += AwareOnStateChanged;
    }

    private void DestroySignOutAware(ISignOutAware aware)
    {
        aware.StateChanged -= AwareOnStateChanged;
        aware.Destroy();
    }

    private void AwareOnStateChanged(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState()
    {
        if (SignOutAware is not null)
            State = DetermineCurrentState();
    }

    /// <summary>
    /// Precedence is Error, then InProgress, then Pending, then Complete. For example, the states
    /// {Complete, Pending, InProgress} give InProgress. A set holding none of the first three states
    /// gives Complete.
    /// </summary>
    private SignOutState DetermineCurrentState()
    {
        var states = SignOutAware.Select(x => x.State).ToHashSet();
        return states.Contains(SignOutState.Error) ? SignOutState.Error
            : states.Contains(SignOutState.InProgress) ? SignOutState.InProgress
            : states.Contains(SignOutState.Pending) ? SignOutState.Pending
            : SignOutState.Complete;
    }
}
