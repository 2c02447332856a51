/*
 * Value type for a toast button: a label, the command it runs, and a string Id that
 * NativeToastConfig uses as the button's dictionary key.
 */
using System;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public struct NativeToastButton(string label, ICommand command)
{
    /// <summary>
    /// Chains to the primary constructor first, so the Guid Id initializer runs and is then
    /// overwritten by the caller's id.
    /// </summary>
    public NativeToastButton(string id, string label, ICommand command) 
        : this(label, command)
    {
        Id = id;
    }

    public string Id
    {
        // A new Guid string is made on each construction, so buttons built without an explicit id
        // get distinct keys.
        get;
    } = Guid.NewGuid().ToString();

    public string Label
    { 
        get; 
    } = label;

    public ICommand Command 
    { 
        get; 
    } = command;
}
