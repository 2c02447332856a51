/*
 * Hazard priority levels in declared order, so their underlying values run from 0 for Normal to 2
 * for Critical.
 */
namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public enum CadPremiseHazardPriority
{
    Normal,
    High,
    Critical
}
