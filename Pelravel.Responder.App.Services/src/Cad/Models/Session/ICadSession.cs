/*
 * A CAD session with an id, a validity flag, monitor and coverage area sets, and the current unit
 * and user. BookOffAsync returns a CadResult and takes a flag for keeping the unit active.
 */
using Pelravel.Responder.App.Services.Cad.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Session;

public interface ICadSession : ICadEntity
{
    string Id { get; }

    bool IsValid { get; }
    Task<CadResult> BookOffAsync(bool keepUnitActive);

    IReadOnlySet<string> MonitorAreas { get; }
    IReadOnlySet<string> CoverageAreas { get; }

    ICadCurrentUnit CurrentUnit { get; }
    ICadCurrentUser CurrentUser { get; }
    string CadUserAgencyKey { get; }
}
