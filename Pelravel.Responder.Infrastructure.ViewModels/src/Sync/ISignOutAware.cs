/*
 * A participant in coordinated sign-out that exposes an Order and a State, can accept or decline a
 * start via TryStartSignOut, and can be told to stop.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public interface ISignOutAware : IDestructible
{
    event EventHandler? StateChanged;
    
    SignOutState State { get; }
    int Order { get; }

    void NotifyStopSignOut();
    bool TryStartSignOut(bool skipRequested);
}
