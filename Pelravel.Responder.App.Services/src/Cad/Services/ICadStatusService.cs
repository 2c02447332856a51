/*
 * Reports CAD status and an optional disconnection time, and raises StatusChanged when they
 * change.
 */
using System;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadStatusService
{
    event EventHandler StatusChanged;
    CadStatus Status { get; }
    DateTimeOffset? DisconnectedAt { get; }
}
