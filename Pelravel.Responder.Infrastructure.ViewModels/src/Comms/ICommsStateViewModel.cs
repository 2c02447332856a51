/*
 * Declares connection status for display: the current state, a change event, an optional
 * disconnection time and an authenticate command.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Comms;

public interface ICommsStateViewModel
{
    event EventHandler StateChanged;

    CommsState State { get; }

    DateTimeOffset? DisconnectedAt { get; }

    bool NotAuthenticated { get; }
    ActionCommand AuthenticateCommand { get; }
}
