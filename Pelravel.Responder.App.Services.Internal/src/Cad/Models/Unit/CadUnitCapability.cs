/*
 * Wraps one capability DTO for a unit and exposes its quantity and its code table entry, which is
 * looked up by key.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitCapability : BaseUnitSubModel, ICadUnitCapability
{
    private readonly ICadCodedValueSource _codedValueSource;
    /// <summary>
    /// Taken from the first DTO and fixed from then on, so updates never change which code is
    /// looked up.
    /// </summary>
    private readonly string _key;

    private Capability _capability;
    private Lazy<Code> _capabilityCode;

    public CadUnitCapability(ICadUnitInternal unit, ICadCodedValueSource codedValueSource, Capability capability,
        ICadUpdateContext updateContext) : base(unit)
    {
        _key = capability.CapabilityKey;
        _codedValueSource = codedValueSource;
        UpdateFromDto(capability, updateContext);
    }

    public void UpdateFromDto(Capability capability, ICadUpdateContext updateContext)
    {
        _capability = capability;
        // A fresh Lazy on every update drops any cached code, so the next read repeats the lookup;
        // it always uses the stored key, not the new DTO's.
        _capabilityCode = new Lazy<Code>(() => _codedValueSource.GetUnitCapability(_key));
    }

    public string CapabilityKey => _key;

    public Code Capability
    {
        get
        {
            using (Lock.EnterScope())
            {
                // The lookup runs inside the lock on the first read after an update.
                return _capabilityCode?.Value;
            }
        }
    }

    public int Quantity
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _capability.Quantity;
            }
        }
    }
}
