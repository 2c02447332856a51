/*
 * Identifies one item of unit equipment by key, plus its agency, type and equipment aliases.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitEquipment
{
    public string Key { get; }
    public string AgencyAlias { get; }
    public string TypeAlias { get; }
    public string EquipmentAlias { get; }
}
