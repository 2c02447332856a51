/*
 * Keyed collection of capability models for one person. It supplies the generic base with a key
 * selector, an in-place updater, and a factory that passes the coded value source to each new
 * capability so the capability can resolve its code.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitPersonnelCapabilities : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitCapability, CadUnitCapability>, ICadUnitPersonnelCapabilities
{
    /// <summary>
    /// Stored so that each new CadUnitCapability can resolve its capability code.
    /// </summary>
    private readonly ICadCodedValueSource _codedValueSource;

    public CadUnitPersonnelCapabilities(ICadUnitPersonnel parent,
                                        ICadUnitInternal                   unit,
                                        ICadCodedValueSource     codedValueSource)
        : base(parent, unit)
    {
        _codedValueSource = codedValueSource;
    }

    public void UpdateFromDtos(ICollection<Capability> dtos, ICadUpdateContext updateContext)
    {
        // Capabilities are matched by CapabilityKey. This is the same key CadUnitCapability fixes
        // at construction.
        string DtoToKey(Capability dto) => dto.CapabilityKey;
        
        void UpdateExistingModel(CadUnitCapability model, Capability dto, ICadUpdateContext i)
        {
            model.UpdateFromDto(dto, i);
        }

        UpdateFromDtos<Capability>(dtos,
                                   DtoToKey,
                                   UpdateExistingModel,
                                   (dto,
                                    e) => new CadUnitCapability(Unit, _codedValueSource, dto, e),
                                   updateContext);
    }
}
