/*
 * Marks an item as to-do, with a change event and a user override whose availability
 * IsToDoOverridable reports.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Model;
public interface IToDoItem
{
    event EventHandler IsToDoChanged;
    bool IsToDo { get; }
    bool IsToDoOverridable { get; }
    void OverrideToDo(bool setToDo);
}
