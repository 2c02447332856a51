/*
 * Earlier incident linked by key, with its dispositions and incident model.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentPreviousIncident
{
    string IncidentKey { get; }
    IReadOnlyCollection<ICadIncidentDisposition> Dispositions { get; }
    ICadIncident Incident { get; }
}
