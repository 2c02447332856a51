/*
 * App-side hazard priority, from lowest to highest. Gateway values are mapped onto these three
 * levels.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
    public enum CadPremiseHazardPriority
    {
        Normal,
        High,
        Critical
    }
}
