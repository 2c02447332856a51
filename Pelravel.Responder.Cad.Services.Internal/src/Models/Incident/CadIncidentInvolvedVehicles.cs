/*
 * Keeps the incident's involved vehicles keyed by vehicle key and takes two kinds of input: full
 * DTO lists from the stream and single vehicles from local edits. Both paths go through
 * base-collection helpers that either update a matching model or create a new
 * CadIncidentInvolvedVehicle bound to this incident.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentInvolvedVehicles : BaseIncidentSubModelCollection<string, ICadIncidentInvolvedVehicle, CadIncidentInvolvedVehicle>, ICadIncidentInvolvedVehicles
{
    private readonly ICadContextInternal _context;

    public CadIncidentInvolvedVehicles(ICadIncidentInternal parent, ICadContextInternal context)
        : base(parent)
    {
        _context = context;
    }

    public void UpdateFromDtos(ICollection<InvolvedVehicle> dtos, ICadUpdateContext updateContext)
    {
        // Stream updates pass no local flag, so matched vehicles are reset to not locally
        // modified.
        this.UpdateFromDtos(dtos,
            DtoToKey,
            (model, dto, e) => model.UpdateFromDto(dto, e),
            (dto, a) => new CadIncidentInvolvedVehicle(_context, dto, a, Incident),
            updateContext);
    }

    private static string DtoToKey(InvolvedVehicle dto) => dto.Key;

    public void UpdateFromEdit(InvolvedVehicle vehicle, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        this.AddOrUpdate(vehicle, VehicleToKey,
            (model, v, a) => model.UpdateFromVehicleEditDto(v, a, isLocalModified),
            (v, key, e) => new CadIncidentInvolvedVehicle(_context, v, e, Incident, isLocalModified),
            updateContext);
    }

    /// <summary>
    /// A vehicle without a key gets a fresh GUID string on every call, so two edits of a keyless
    /// vehicle never map to the same entry.
    /// </summary>
    private static string VehicleToKey(InvolvedVehicle v) => v.Key ?? Guid.NewGuid().ToString();
}
