/*
 * Coordinates sign-out across the ISignOutAware participants it lists. Start and stop requests go
 * to the service, Reset returns it to a fresh run, and its State combines the participants' states
 * as the State summary describes.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public interface ISignOutAwareService
{
    /// <summary>
    /// Notification that something changed, which could mean complete/error so caller can update response.
    /// If the count of SignOutAware changes, the event is also raised.
    /// </summary>
    event EventHandler? StateChanged;

    /// <summary>
    /// Current state of the SignOut
    /// Pending = collection of ISignOutAware has at least one Pending
    /// InProgress = collection of ISignOutAware has at least one InProgress
    /// Complete = all in collection are Complete
    /// Error = at least one ISignOutAware has an error state.
    /// </summary>
    SignOutState State { get; }

    /// <summary>
    /// The list changes over time: StateChanged also fires when its count changes, so read it again
    /// after the event instead of caching it. For example, participants in Complete and InProgress
    /// give InProgress, and two Complete participants give Complete.
    /// </summary>
    IReadOnlyList<ISignOutAware> SignOutAware { get; }

    void NotifyStopSignOut();
    /// <summary>
    /// Takes the same skipRequested flag that each participant's TryStartSignOut takes.
    /// </summary>
    void NotifyStartSignOut(bool skipRequested);

    void Reset();
}
