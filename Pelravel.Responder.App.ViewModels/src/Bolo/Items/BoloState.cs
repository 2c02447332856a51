/*
 * Captures a BOLO's status and priority as an immutable value, with IsClosed true only when the
 * status is Closed.
 */
using Pelravel.Responder.App.Services.Bolo.Models;

namespace Pelravel.Responder.App.ViewModels.Bolo.Items;

public readonly record struct BoloState
{
    public BoloState(IBolo bolo)
    {
        Status = bolo.Status;
        Priority = bolo.Priority;
        IsClosed = Status == BoloStatus.Closed;
    }

    public BoloStatus Status { get; }
    public BoloPriority Priority { get; }
    public bool IsClosed { get; }
}
