using System;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Model;

public static class WorkspaceStateExtensions
{
    public static readonly TimeSpan ToDoExpiryTime = TimeSpan.FromHours(24);

    public static bool IsToDo(this WorkspaceState state, DateTimeOffset creationDateTimeOffset)
    {
        return state switch
        {
            WorkspaceState.Default => creationDateTimeOffset > DateTimeOffset.Now - ToDoExpiryTime,
            WorkspaceState.UserToDo => true,
            WorkspaceState.UserArchive => false,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
