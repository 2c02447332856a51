/*
 * One equipment item, identified by a key and three alias strings.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitEquipment
    {
        string Key { get; }
        string AgencyAlias { get; }
        string TypeAlias { get; }
        string EquipmentAlias { get; }
    }
}
