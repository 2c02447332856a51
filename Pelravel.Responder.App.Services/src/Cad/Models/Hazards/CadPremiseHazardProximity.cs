/*
 * How near a premise hazard lies: a direct hit first, then inner, then outer.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards
{
    public enum CadPremiseHazardProximity
    {
        DirectHit,
        Inner,
        Outer
    }
}
