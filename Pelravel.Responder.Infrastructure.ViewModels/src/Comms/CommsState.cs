/*
 * Connection states and the view-model contract that reports them. The contract raises
 * StateChanged and also gives the time of disconnection and a command to authenticate.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Comms;

public enum CommsState
{
    None,
    Connected,
    Disconnected,
    NotAuthenticated,
}

public interface ICommsStateViewModel
{
    event EventHandler StateChanged;

    CommsState State { get; }
    /// <summary>
    /// Nullable, because there may be no disconnection to report.
    /// </summary>
    DateTimeOffset? DisconnectedAt { get; }
    bool NotAuthenticated { get; }
    ICommand AuthenticateCommand { get; }
}
