/*
 * Holds the current CAD session: its book-on state, its parameters and its pending monitor area
 * changes. Events report state changes, a possibly replaced session and a failed book-on. Booking
 * on takes user parameters and can remove the previous session. Both retry methods repeat a
 * book-on, and one of them also removes the previous session. Callers can read back the booked-on
 * status and monitor areas, check whether an area key is monitored, and await the session with
 * cancellation.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.Core.Preferences.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Models
{
    public interface ICadCurrentSession
    {
        event EventHandler<CadState>? CadStateChanged;

        /// <summary>
        /// Fired when the current session may have changed, e.g. by booking onto a different session with options set to remove the previous one.
        /// </summary>
        event EventHandler? SessionChanged;

        event EventHandler? BookOnFailed;

        CadState CadState { get; }

        ICadSession? Session { get; }

        CadBookOnParams? BookOnParams { get; }

        IPendingMonitorAreasTransaction PendingMonitorAreasTransaction { get; }

        bool IsInMonitorAreas(string areaKey);

        CadResult GetLastResult();

        Task<CadBookedOnUnitStatus> GetBookedOnUnitStatusAsync();

        CadBookedOnWithMonitorAreas GetBookedOnWithMonitorAreas();

        Task RetryBookOnAsync();

        Task RetryBookOnAndRemovePreviousSessionAsync();

        Task BookOnAsync(CadBookOnUserParams bookOnUserParams, bool removePreviousSession);

        Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys);

        Task<ICadSession?> GetSessionAsync(CancellationToken cancellationToken);
    }
}
