/*
 * Reports gateway connection status, raising StatusChanged on change and recording when it
 * disconnected.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadStatusService
{
    public event EventHandler StatusChanged;
    public CadStatus Status { get; }
    
    public DateTimeOffset? DisconnectedAt { get; }
}
