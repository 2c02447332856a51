/*
 * A toast button that pairs a label with the command it runs; NativeToastConfig keys its buttons
 * by Id.
 */
using System;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public struct NativeToastButton
{
    /// <summary>
    /// A new GUID string becomes the Id, so buttons built this way get distinct keys.
    /// </summary>
    public NativeToastButton(string label, ICommand command) : this(Guid.NewGuid().ToString(), label, command) { }

    public NativeToastButton(string id, string label, ICommand command)
    {
        Id = id;
        Label = label;
        Command = command;
    }

    public string Id { get; }
    public string Label { get; }
    public ICommand Command { get; }
}
