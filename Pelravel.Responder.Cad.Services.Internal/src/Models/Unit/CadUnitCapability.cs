/*
 * Wraps one capability DTO on a unit. The key stays fixed from construction, the quantity follows
 * the latest DTO, and the matching code-table entry is looked up lazily through the coded value
 * source.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// An actual capability value on a unit.
/// This doesn't mean the quantity or certification level, just that the given capability is on the unit.
/// </summary>
public class CadUnitCapability : BaseUnitSubModel, ICadUnitCapability
{
    private readonly ICadCodedValueSource _codedValueSource;
    private readonly string _key;
    private Capability _capability;
    private Lazy<Code> _capabilityCode; // We invalidate this lazy when the Dto is updated.
    
    /// <inheritdoc />
    public CadUnitCapability(ICadUnitInternal unit, ICadCodedValueSource codedValueSource, Capability capability, ICadUpdateContext updateContext)
        : base(unit)
    {
        // The key is taken once from the first DTO; later updates replace the quantity data but
        // never the key.
        _key = capability.CapabilityKey;
        _codedValueSource = codedValueSource;
        UpdateFromDto(capability, updateContext);
    }

    public void UpdateFromDto(Capability capability, ICadUpdateContext updateContext)
    {
        _capability = capability;
        // A new Lazy is made on every update, so the next read of Capability looks the code up
        // again; each Lazy runs the lookup at most once.
        _capabilityCode = new Lazy<Code>(() => _codedValueSource.GetUnitCapability(_key));
    }

    /// <inheritdoc />
    public string CapabilityKey => _key;
    
    /// <inheritdoc />
    public Code Capability
    {
        get { lock (Lock) { return _capabilityCode?.Value; } }
    }

    /// <inheritdoc />
    public int Quantity
    {
        // The quantity is read from whichever DTO UpdateFromDto stored last.
        get { lock (Lock) { return _capability.Quantity; } }
    }
}
