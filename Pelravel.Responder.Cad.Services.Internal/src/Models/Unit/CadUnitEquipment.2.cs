/*
 * Represents one piece of equipment on a unit. It keeps a fixed key and the most recently received
 * equipment DTO. UpdateFromDto swaps in a new DTO. The alias properties read their values from
 * whichever DTO is current, under the inherited Lock.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Util;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitEquipment : BaseUnitSubModel, ICadUnitEquipment
{
    /// <summary>
    /// Set once from the constructor's DTO. It identifies this model inside the keyed collections
    /// that create and update it.
    /// </summary>
    private readonly string _key;

    private Equipment _equipment;

    public CadUnitEquipment(ICadUnitInternal  unit,
                            Equipment           equipment,
                            ICadUpdateContext updateContext)
        : base(unit)
    {
        _key = equipment.Key;

        UpdateFromDto(equipment, updateContext);
    }

    //------------------------------------------------------------
    #region Interface Implementations
    //------------------------------------------------------------

    public void UpdateFromDto(Equipment equipment, ICadUpdateContext updateContext)
    {
        // Replaces the whole DTO, so all alias properties reflect the new data together on the
        // next read.
        _equipment        = equipment;
    }

    //------------------------------------------------------------
    #endregion
    //------------------------------------------------------------
    #region Properties
    //------------------------------------------------------------

    public string Key
    {
        get
        {
            return _key;
        }
    }

    public string AgencyAlias
    {
        get
        {
            lock (Lock)
            {
                // Alias getters share the inherited Lock, so a read sees one consistent DTO
                // reference.
                return _equipment.AgencyAlias;
            }
        }
    }

    public string TypeAlias
    {
        get
        {
            lock (Lock)
            {
                return _equipment.TypeAlias;
            }
        }
    }

    public string EquipmentAlias
    {
        get
        {
            lock (Lock)
            {
                return _equipment.EquipmentAlias;
            }
        }
    }
    
    #endregion
}
