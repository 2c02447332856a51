/*
 * Keeps a unit's capability models keyed by CapabilityKey and syncs them with each incoming
 * Capability list through the base collection's UpdateFromDtos. Each key maps to one
 * CadUnitCapability bound to the unit, and its quantity comes from the latest DTO.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// The capabilities of a CAD unit, including the capability type's alias, and the the quantity.
/// It is assumed that multiple of the same capability type is possible to persist collections as an internal dictionary.
/// </summary>
public class CadUnitCapabilities
    : BaseUnitSubModelCollection<string, ICadUnitCapability, CadUnitCapability>, ICadUnitCapabilities
{
    private readonly ICadCodedValueSource _codedValueSource;
    
    /// <inheritdoc />
    public CadUnitCapabilities(ICadUnitInternal parent, ICadCodedValueSource codedValueSource)
        : base(parent)
    {
        _codedValueSource = codedValueSource;
    }

    /// <summary>
    /// Passes in a key selector, an in-place updater for keys that already have a model, and a
    /// factory that builds a CadUnitCapability with the coded value source for new keys.
    /// </summary>
    public void UpdateFromDtos(ICollection<Capability> dtos, ICadUpdateContext updateContext)
    {
        UpdateFromDtos(
            dtos,
            DtoToKey,
            UpdateExistingModel,
            (dto, a) => new CadUnitCapability(Unit, _codedValueSource, dto, a),
            updateContext);
        return;
        // The static local functions capture nothing; only the factory lambda holds Unit and
        // _codedValueSource.
        static string DtoToKey(Capability dto) => dto.CapabilityKey;
        static void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext e)
            => model.UpdateFromDto(dto, e);
    }
}
