/*
 * The dispositions entered on an incident, keyed by their dispatch key.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentDispositions : ISubModelCollection<ICadIncident, string, ICadIncidentDisposition>;
