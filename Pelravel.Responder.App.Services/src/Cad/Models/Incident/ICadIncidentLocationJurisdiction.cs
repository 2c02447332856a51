/*
 * Beat, area and sector of a location, each given both as a Code and as its raw key string.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentLocationJurisdiction
{
    Code Beat { get; }
    Code Area { get; }
    Code Sector { get; }
    string BeatKey { get; }
    string AreaKey { get; }
    string SectorKey { get; }
}
