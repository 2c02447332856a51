/*
 * Read-only view of an incident's caller phone-location data, wrapping an ANIALI transfer object.
 * The scalar properties read from the stored dto on each access. Address is built once at
 * construction and is null when the dto has no address.
 */
using System;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadANIALI(
    ICadIncidentInternal parent,
    ANIALI dto,
    ICadUpdateContext updateContext
) : BaseIncidentSubModel(parent), ICadANIALI
{
    private readonly ANIALI _dto = dto;
    
    public ICadIncidentLocationAddress? Address { get; } 
        = dto.Address != null ? new CadIncidentLocationAddress(parent, dto.Address, updateContext) : null;
    public string? Carrier => _dto.Carrier;
    public int? UncertaintyRadius => _dto.UncertaintyRadius;
    public int? ConfidenceLevel => _dto.ConfidenceLevel;
    public string? ClassOfService => _dto.ClassOfService;
    public string? Esn => _dto.Esn;
    public DateTimeOffset? WhenReceived => _dto.WhenReceived;
}
