/*
 * An equipment item by key, with agency, type and equipment aliases.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitEquipment
{
    string Key { get; }
    string AgencyAlias { get; }
    string TypeAlias { get; }
    string EquipmentAlias { get; }
}
