/*
 * Per-incident flags for editing, commenting, self-assigning and searching.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentPermissions
{
    bool CanEdit { get; }
    bool CanComment { get; }
    bool CanSelfAssign { get; }
    bool CanSearch { get; }
}
