/*
 * Exposes the current CAD booking: its CadState and session, events for state and session changes,
 * and async operations to book on, retry, change monitor areas and fetch booked-on unit status.
 * Session may be null, so GetSessionAsync offers a way to await it with cancellation.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadCurrentSession
{
    public event EventHandler<CadState> CadStateChanged;
    public event EventHandler SessionChanged;

    CadState CadState { get; }
    ICadSession? Session { get; }

    CadBookOnParams? BookOnParams { get; }
    IPendingMonitorAreasTransaction PendingMonitorAreasTransaction { get; }
    bool IsInMonitorAreas(string areaKey);
    CadResult? GetLastResult();

    Task<CadBookedOnUnitStatus?> GetBookedOnUnitStatusAsync();
    Task RetryBookOnAsync();
    Task RetryBookOnAndRemovePreviousSessionAsync();
    /// <summary>
    /// BookOnAsync takes the user parameters and a flag for removing a previous session. The two
    /// retry methods take no arguments, so any parameters they reuse come from state the
    /// implementation keeps.
    /// </summary>
    Task BookOnAsync(CadBookOnUserParams bookOnUserParams, bool removePreviousSession);
    Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys);
    Task<ICadSession?> GetSessionAsync(CancellationToken cancellationToken);
}
