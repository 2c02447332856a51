/*
 * Incident sub-model that exposes caller-location details from a streamed DTO: carrier,
 * uncertainty radius, confidence level, class of service, Esn and receipt time, each read straight
 * from the DTO.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadANIALI : BaseIncidentSubModel, ICadANIALI
{
    private readonly ANIALI _dto;

    public CadANIALI(ICadIncidentInternal parent, ANIALI dto, ICadUpdateContext updateContext) : base(parent)
    {
        _dto = dto;
        // The address wrapper is built once at construction; if the DTO has no address, Address
        // stays null.
        if (_dto.Address is not null)
        {
            Address = new CadIncidentLocationAddress(parent, _dto.Address, updateContext);
        }
    }
    
    public ICadIncidentLocationAddress? Address { get; }
    public string? Carrier => _dto.Carrier;
    public int? UncertaintyRadius => _dto.UncertaintyRadius;
    public int? ConfidenceLevel => _dto.ConfidenceLevel;
    public string? ClassOfService => _dto.ClassOfService;
    public string? Esn => _dto.Esn;
    public DateTimeOffset? WhenReceived => _dto.WhenReceived;
}
