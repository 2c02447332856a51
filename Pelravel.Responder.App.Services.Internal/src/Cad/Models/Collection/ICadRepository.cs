/*
 * Groups the current internal session, the incident and unit collections keyed by string, and the
 * current dispatch user behind one interface. Callers reach this dispatch state through a single
 * dependency.
 */
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;

public interface ICadRepository
{
    ICadCurrentSessionInternal CurrentSession { get; }

    ICadEntityCollection<CadIncident, string> Incidents { get; }

    ICadEntityCollection<CadUnit, string> Units { get; }

    ICadCurrentUser CurrentCadUser { get; }
}
