/*
 * How near a premise hazard lies: a direct hit, Inner or Outer.
 */
namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public enum CadPremiseHazardProximity
{
    DirectHit,
    Inner,
    Outer
}
