/*
 * Picks which incident search view to show; None is 0, the enum's default value.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;

public enum IncidentSearchViewType
{
    None,
    CallForService,
    Standard,
}
