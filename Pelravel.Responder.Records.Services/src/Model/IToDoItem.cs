/*
 * Exposes a to-do flag with a change event and an optional manual override.
 */
using System;

namespace Pelravel.Responder.Records.Services.Model;

public interface IToDoItem
{
    event EventHandler IsToDoChanged;
    bool IsToDo { get; }

    bool IsToDoOverridable { get; }
    void OverrideToDo(bool setToDo);
}
