/*
 * Decides whether sign-out should pause for a message about uploads that are still running. It
 * watches the upload monitor's IsActive flag and recomputes State whenever that flag flips or a
 * sign-out starts or stops.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public class GlobalSyncSignOutViewModel : BaseViewModel, ISignOutAware, IDestructible
{
    private SignOutState _state;
    private bool _isSigningOut;

    public event EventHandler StateChanged;

    public GlobalSyncSignOutViewModel(GlobalUploadMonitorViewModel globalSync)
    {
        GlobalUploadMonitor = globalSync;
        GlobalUploadMonitor.IsActiveChanged += GlobalSyncOnIsActiveChanged;

        UpdateState();
    }

    public GlobalUploadMonitorViewModel GlobalUploadMonitor { get; }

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

    public int Order => 400;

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

    /// <summary>
    /// Always returns true; whether sign-out should pause is reported through State instead.
    /// </summary>
    public bool TryStartSignOut(bool skipRequested)
    {
        IsSigningOut = true;
        UpdateState(skipRequested);

        return true;
    }

    /// <summary>
    /// Recomputes without the skip flag, so a skip passed to TryStartSignOut is not remembered if
    /// uploads start or stop afterwards.
    /// </summary>
    private void GlobalSyncOnIsActiveChanged(object sender, EventArgs e)
    {
        UpdateState();
    }

    private void UpdateState(bool skipRequested = false)
    {
        // Example: active uploads with no skip give Pending; active uploads with a skip, or no
        // active uploads, give Complete.
        State = GlobalUploadMonitor.IsActive && !skipRequested ? SignOutState.Pending : SignOutState.Complete;
    }

    public void Destroy()
    {
        GlobalUploadMonitor.IsActiveChanged -= GlobalSyncOnIsActiveChanged;
    }
}
