/*
 * Decides whether an item counts as a to-do. The user's to-do and archive states decide it
 * outright, and a Default item stays a to-do for 24 hours after it is created.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Records.Model;

public static class WorkspaceStateExtensions
{
    public static readonly TimeSpan ToDoExpiryTime = TimeSpan.FromHours(24);

    public static bool IsToDo(this WorkspaceState state, DateTimeOffset creationDateTimeOffset)
    {
        // Default is checked against the local clock: an item created 23 hours ago is a to-do, one
        // created 25 hours ago is not. Any other value throws.
        return state switch
        {
            WorkspaceState.Default => creationDateTimeOffset > DateTimeOffset.Now - ToDoExpiryTime,
            WorkspaceState.UserToDo => true,
            WorkspaceState.UserArchive => false,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
