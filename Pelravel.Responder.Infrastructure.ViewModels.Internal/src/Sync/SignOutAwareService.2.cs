/*
 * Combines the states of the ISignOutAware components produced by a factory into one SignOutState,
 * and passes sign-out start and stop notifications to them in their Order. Reset tears down the
 * current components, creates a fresh ordered set, subscribes to their StateChanged events and
 * recomputes the overall state. That state is re-evaluated whenever any component reports a
 * change. Setting State raises the property-change notification and StateChanged only when the
 * value differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Sync
{
    public class SignOutAwareService : ViewModelBase, ISignOutAwareService
    {
        private readonly ILogger<SignOutAwareService> _logger;
        private readonly IFactory<IEnumerable<ISignOutAware>> _signOutAwareFactory;
        private SignOutState _state;

        public SignOutAwareService(ILogger<SignOutAwareService> logger, IFactory<IEnumerable<ISignOutAware>> signOutAwareFactory)
        {
            _logger = logger;
            _signOutAwareFactory = signOutAwareFactory;
            // During construction SignOutAware is still null, so this first Reset skips the
            // teardown step.
            Reset();
        }

        public List<ISignOutAware> SignOutAware { get; private set; }

        public SignOutState State
        {
            get => _state;
            set
            {
                if (SetProperty(ref _state, value))
                {
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler? StateChanged;

        public void Reset()
        {
            _logger.LogInformation("Resetting sign-out aware service");

            // Each old component is unsubscribed before it is destroyed, so state changes it
            // raises while being torn down no longer trigger UpdateState.
            SignOutAware?.ForEach(DestroySignOutAware);

            // Sorted ascending by Order; the notify methods visit the components in that order.
            SignOutAware = _signOutAwareFactory.Create()
                .OrderBy(x => x.Order)
                .ToList();

            SignOutAware.ForEach(InitSignOutAware);

            UpdateState();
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

        private void AwareOnStateChanged(object? sender, EventArgs e)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            if (SignOutAware == null)
            {
                return;
            }

            State = DetermineCurrentState();
        }

        private SignOutState DetermineCurrentState()
        {
            var signOutAwareResult = SignOutAware
                .Select(x => x.State)
                .ToHashSet();

            // Priority runs Failed, then Initializing, then Waiting. For example, the states
            // {Waiting, Initializing, Idle} yield Initializing. An empty component list yields
            // Idle.
            if (signOutAwareResult.Contains(SignOutState.Failed))
            {
                return SignOutState.Failed;
            }

            if (signOutAwareResult.Contains(SignOutState.Initializing))
            {
                return SignOutState.Initializing;
            }

            if (signOutAwareResult.Contains(SignOutState.Waiting))
            {
                return SignOutState.Waiting;
            }

            return SignOutState.Idle;
        }


        public void NotifyStopSignOut()
        {
            _logger.LogInformation("Stopping sign out");
            SignOutAware?.ForEach(x => x.NotifyStopSignOut());
        }

        public void NotifyStartSignOut()
        {
            _logger.LogInformation("Starting sign out");
            SignOutAware?.ForEach(x => x.NotifyStartSignOut());
        }
    }
}
