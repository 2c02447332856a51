/*
 * Keeps one person's capabilities keyed by capability key, using the same key selector, updater
 * and factory shape as the unit-level capabilities but under a personnel parent.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPersonnelCapabilities : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitCapability, CadUnitCapability>,
    ICadUnitPersonnelCapabilities
{
    private readonly ICadCodedValueSource _codedValueSource;

    public CadUnitPersonnelCapabilities(ICadUnitPersonnel parent, ICadUnitInternal unit, ICadCodedValueSource codedValueSource) : base(parent, unit)
    {
        _codedValueSource = codedValueSource;
    }

    public void UpdateFromDtos(ICollection<Capability> dtos, ICadUpdateContext updateContext)
    {
        string DtoToKey(Capability dto) => dto.CapabilityKey;
        void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext ctx) => model.UpdateFromDto(dto, ctx);

        // New capabilities are still constructed with the owning unit rather than the person, and
        // they look up codes through the same coded value source.
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, ctx) => new CadUnitCapability(Unit, _codedValueSource, dto, ctx), updateContext);
    }
}
