/*
 * Keeps a unit's capabilities keyed by capability key, handing the shared base collection a key
 * selector, an updater for an existing model and a factory for a new one.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitCapabilities : BaseUnitSubModelCollection<string, ICadUnitCapability, CadUnitCapability>,
    ICadUnitCapabilities
{
    private readonly ICadCodedValueSource _codedValueSource;

    public CadUnitCapabilities(ICadUnitInternal parent, ICadCodedValueSource codedValueSource) : base(parent)
    {
        _codedValueSource = codedValueSource;
    }

    public void UpdateFromDtos(ICollection<Capability> dtos, ICadUpdateContext updateContext)
    {
        string DtoToKey(Capability dto) => dto.CapabilityKey;
        void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext ctx) => model.UpdateFromDto(dto, ctx);

        // New capabilities receive the coded value source, so each can look up its code table
        // entry on first read.
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, 
            (dto, ctx) => new CadUnitCapability(Unit, _codedValueSource, dto, ctx), updateContext);
    }
}
