/*
 * Keeps one crew member's capability models keyed by CapabilityKey and syncs them with each
 * incoming Capability list. It mirrors the unit-level capability collection, except that its base
 * also takes the personnel as parent alongside the unit.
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
public class CadUnitPersonnelCapabilities
    : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitCapability, CadUnitCapability>, ICadUnitPersonnelCapabilities
{
    private readonly ICadCodedValueSource _codedValueSource;
    
    /// <inheritdoc />
    public CadUnitPersonnelCapabilities(ICadUnitPersonnel parent, ICadUnitInternal unit, ICadCodedValueSource codedValueSource)
        : base(parent, unit)
    {
        _codedValueSource = codedValueSource;
    }

    /// <summary>
    /// Keys that already exist are updated in place. New keys get a CadUnitCapability bound to the
    /// owning unit rather than to the personnel, and it resolves its code through the same coded
    /// value source.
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
        static string DtoToKey(Capability dto) => dto.CapabilityKey;
        static void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext e)
            => model.UpdateFromDto(dto, e);
    }
}
