/*
 * Represents one capability of a unit as the latest capability DTO plus the code it resolves to.
 * The key is fixed at construction. Each UpdateFromDto stores the new DTO and looks the code up
 * again through the coded value source using that fixed key. Readers take the inherited Lock to
 * read the code and quantity.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Util;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitCapability : BaseUnitSubModel, ICadUnitCapability
{
    private readonly ICadCodedValueSource _codedValueSource;
    /// <summary>
    /// Taken from the first DTO and never changed. Later DTOs only replace the data, not the
    /// identity.
    /// </summary>
    private readonly string _key;

    private Capability _capability;
    private Code       _capabilityCode;

    public CadUnitCapability(ICadUnitInternal            unit,
                             ICadCodedValueSource        codedValueSource,
                             Capability                  capability,
                             ICadUpdateContext           updateContext)
        : base(unit)
    {
        _key               = capability.CapabilityKey;
        
        // Must be assigned before UpdateFromDto runs, because UpdateFromDto uses it to resolve the
        // code. Reversing the order would dereference a null source.
        _codedValueSource  = codedValueSource;

        UpdateFromDto(capability, updateContext);
    }
    
    //------------------------------------------------------------
    #region Interface Implementations
    //------------------------------------------------------------

    public void UpdateFromDto(Capability capability, ICadUpdateContext updateContext)
    {
        _capability     = capability;
        // The lookup uses the stored key, not the new DTO's key, so the resolved code always
        // matches this model's identity.
        _capabilityCode = _codedValueSource.GetUnitCapability(_key);
    }
    
    //------------------------------------------------------------
    #endregion
    //------------------------------------------------------------
    #region Properties
    //------------------------------------------------------------

    public string CapabilityKey
    {
        get
        {
            return _key;
        }
    }

    public Code Capability
    {
        get
        {
            lock (Lock)
            {
                return _capabilityCode;
            }
        }
    }

    public int Quantity
    {
        get
        {
            lock (Lock)
            {
                // Read directly from the most recently stored DTO, so it changes whenever
                // UpdateFromDto supplies a new one.
                return _capability.Quantity;
            }
        }
    }
    
    #endregion
}
