/*
 * Jurisdiction of an incident location as optional beat, area and sector keys.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentLocationJurisdiction
{
    string? BeatKey { get; }

    string? AreaKey { get; }

    string? SectorKey { get; }
}
