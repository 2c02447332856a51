/*
 * Maps the global sync view model's IsActive flag onto a sign-out state, so sign-out can report
 * pending sync work. The constructor subscribes to IsActiveChanged and computes the first state.
 * Each IsActive change, and each start or stop of sign-out, recomputes it. StateChanged is raised
 * only when SetProperty reports a new value. Destroy detaches the handler.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Records.ViewModels.Sync
{
    /// <summary>
    /// Sign out view model for global sync view model
    /// </summary>
    public class GlobalSyncSignOutViewModel : ViewModelBase, ISignOutAware, IDestructible
    {
        public event EventHandler StateChanged;
        private SignOutState _state;
        private bool _isSigningOut;

        /// <summary>
        /// Constructor for the sign out view model that takes the <see cref="GlobalSyncViewModel"/>
        /// </summary>
        /// <param name="syncViewModel"></param>
        public GlobalSyncSignOutViewModel(GlobalSyncViewModel syncViewModel)
        {
            GlobalSync = syncViewModel;
            GlobalSync.IsActiveChanged += GlobalSyncOnIsActiveChanged;
            // Sets the state now so sync already active at construction shows as pending without
            // waiting for an event.
            UpdateState();
        }

        /// <summary>
        /// The global sync view model
        /// </summary>
        public GlobalSyncViewModel GlobalSync { get; }

        /// <inheritdoc />
        public SignOutState State
        {
            get => _state;
            private set
            {
                if (SetProperty(ref _state, value))
                {
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <inheritdoc />
        public int Order => 400;

        /// <inheritdoc />
        public bool IsSigningOut
        {
            get => _isSigningOut;
            private set => SetProperty(ref _isSigningOut, value);
        }

        public void NotifyStopSignOut()
        {
            IsSigningOut = false;
            UpdateState();
        }

        /// <inheritdoc />
        public void NotifyStartSignOut()
        {
            IsSigningOut = true;
            UpdateState();
        }

        private void GlobalSyncOnIsActiveChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // IsActive is true for any aggregated status other than Complete; IsSigningOut plays
            // no part in this result.
            State = GlobalSync.IsActive ? SignOutState.HasPendingSync : SignOutState.OkToSignOut;
        }

        /// <inheritdoc />
        public void Destroy()
        {
            // Without this, the global sync view model's event keeps a reference to this object
            // and keeps invoking it.
            GlobalSync.IsActiveChanged -= GlobalSyncOnIsActiveChanged;
        }
    }
}
