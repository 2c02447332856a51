/*
 * Read-only incident sub-model that wraps an ANIALI streaming DTO. Each scalar property reads
 * straight through to the DTO on every access. The address is converted once, at construction,
 * into an incident location address bound to the same incident and update context.
 */
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <inheritdoc />
public class CadANIALI : BaseIncidentSubModel, ICadANIALI
{
    private readonly ANIALI _dto;
    /// <inheritdoc />
    public ICadIncidentLocationAddress? Address { get; }
    /// <inheritdoc />
    public string? Carrier => _dto.Carrier;
    /// <inheritdoc />
    public int? UncertaintyRadius => _dto.UncertaintyRadius;
    /// <inheritdoc />
    public int? ConfidenceLevel => _dto.ConfidenceLevel;
    /// <inheritdoc />
    public string? ClassOfService => _dto.ClassOfService;
    /// <inheritdoc />
    public string? Esn => _dto.Esn;
    /// <inheritdoc />
    public DateTimeOffset? WhenReceived => _dto.WhenReceived;

    public CadANIALI(ICadIncidentInternal parent, ANIALI dto, ICadUpdateContext updateContext) : base(parent)
    {
        _dto = dto;
        // Address stays null when the DTO has none, so callers must null-check it. Because it is
        // built only here, it does not follow later changes to the DTO's address.
        if (_dto.Address != null)
        {
            Address = new CadIncidentLocationAddress(parent, _dto.Address, updateContext);
        }
    }
}
