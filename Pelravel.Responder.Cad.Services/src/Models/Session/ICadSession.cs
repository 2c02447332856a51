/*
 * An active CAD session: id, validity flag, current unit and user, monitor and coverage areas as
 * read-only string sets, and the user's agency key. BookOffAsync takes a keepUnitActive flag and
 * reports its outcome as a CadResult.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models.Unit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Models.Session
{
    public interface ICadSession : ICadEntity
    {
        string Id { get; }
        bool IsValid { get; }

        Task<CadResult> BookOffAsync(bool keepUnitActive);
        IReadOnlySet<string> MonitorAreas { get; }
        IReadOnlySet<string> CoverageAreas { get; }

        ICadCurrentUnit CurrentUnit { get; }
        ICadCurrentUser CurrentUser { get; }

        string? CadUserAgencyKey { get; }
    }
}
