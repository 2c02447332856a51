/*
 * Wraps one equipment DTO for a unit; each update swaps in the newest snapshot, and the alias
 * properties read from it under the base's lock.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitEquipment : BaseUnitSubModel, ICadUnitEquipment
{
    /// <summary>
    /// Taken from the first DTO and never changed by later updates.
    /// </summary>
    private readonly string _key;

    private Equipment _equipment;

    public CadUnitEquipment(ICadUnitInternal unit, Equipment equipment, ICadUpdateContext updateContext) : base(unit)
    {
        _key = equipment.Key;
        UpdateFromDto(equipment, updateContext);
    }

    public void UpdateFromDto(Equipment equipment, ICadUpdateContext updateContext)
    {
        // Only the reference is replaced, so a later read sees all three aliases from the same
        // snapshot.
        _equipment = equipment;
    }

    public string Key => _key;

    public string AgencyAlias
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _equipment.AgencyAlias;
            }
        }
    }

    public string TypeAlias
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _equipment.TypeAlias;
            }
        }
    }

    public string EquipmentAlias
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _equipment.EquipmentAlias;
            }
        }
    }
}
