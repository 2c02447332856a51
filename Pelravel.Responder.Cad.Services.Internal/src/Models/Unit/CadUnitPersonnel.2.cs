/*
 * Represents one person assigned to a unit, keyed by the person's handle key. It owns two child
 * collections, one for capabilities and one for equipment. UpdateFromDto stores the new personnel
 * DTO and then forwards that DTO's capability and equipment lists into the child collections with
 * the same update context. The name properties read from the stored handle, and the collection
 * properties return the children's values, all under the inherited Lock.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitPersonnel : BaseUnitSubModel, ICadUnitPersonnel
{
    private readonly string                     _key;
    /// <summary>
    /// Both child collections receive this personnel as their parent and the unit as their owner.
    /// </summary>
    private readonly CadUnitPersonnelCapabilities _capabilities;
    private readonly CadUnitPersonnelEquipments   _equipments;

    private Personnel _personnel;

    public CadUnitPersonnel(ICadUnitInternal              unit,
                            ICadCodedValueSource codedValueSource,
                            Personnel             personnel,
                            ICadUpdateContext       updateContext)
        : base(unit)
    {
        // Fixed from the first DTO. Later updates never change this model's identity.
        _key                  = personnel.PersonnelHandle.Key;

        _capabilities         = new CadUnitPersonnelCapabilities(this, unit, codedValueSource);
        // Both child collections must exist before UpdateFromDto is called below, because it
        // forwards into them.
        _equipments           = new (this, unit);
        
        UpdateFromDto(personnel, updateContext);
    }

    //------------------------------------------------------------
    #region Interface Implementations
    //------------------------------------------------------------

    public void UpdateFromDto(Personnel personnel, ICadUpdateContext updateContext)
    {
        _personnel    = personnel;

        // Capabilities are reconciled before equipment. Both use the same update context, so their
        // changes belong to one update.
        _capabilities.UpdateFromDtos(personnel.Capabilities, updateContext);
        _equipments  .UpdateFromDtos(personnel.Equipment,    updateContext);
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

    public string Alias
    {
        get
        {
            lock (Lock)
            {
                return _personnel.PersonnelHandle.Alias;
            }
        }
    }

    public string FirstName
    {
        get
        {
            lock (Lock)
            {
                return _personnel.PersonnelHandle.FirstName;
            }
        }
    }

    /// <summary>
    /// SecondName is backed by the handle's LastName.
    /// </summary>
    public string SecondName
    {
        get
        {
            lock (Lock)
            {
                return _personnel.PersonnelHandle.LastName;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitCapability> Capabilities
    {
        get
        {
            lock (Lock)
            {
                return _capabilities.Values;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitEquipment> Equipment
    {
        get
        {
            lock (Lock)
            {
                return _equipments.Values;
            }
        }
    }
    
    #endregion
}
