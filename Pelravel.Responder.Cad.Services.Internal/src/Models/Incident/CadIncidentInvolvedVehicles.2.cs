/*
 * Keyed collection of involved-vehicle models for one incident, passing stream and edit updates to
 * base class helpers. UpdateFromDtos matches models by DTO key, updating existing ones and
 * constructing new ones; UpdateFromEdit adds or updates a single vehicle from a local edit.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using System;
using System.Collections.Generic;
using Core.GatewayClients.Generated.Streaming;
using Services;
using Cad.Services.Models.Incident;

public class CadIncidentInvolvedVehicles : BaseIncidentSubModelCollection<string, ICadIncidentInvolvedVehicle, CadIncidentInvolvedVehicle>, ICadIncidentInvolvedVehicles
{
    private readonly ICadContextInternal _context;

    public CadIncidentInvolvedVehicles(
        ICadIncidentInternal parent,
        ICadContextInternal context) : base(parent)
    {
        _context = context;
    }

    public void UpdateFromDtos(ICollection<InvolvedVehicle> dtos, ICadUpdateContext updateContext)
    {
        string DtoToKey(InvolvedVehicle dto)
        {
            return dto.Key;
        }

        void UpdateExistingModel(CadIncidentInvolvedVehicle model, InvolvedVehicle dto, ICadUpdateContext i)
        {
            model.UpdateFromDto(dto, i);
        }

        // Models created from the stream take the constructor's default, so they start as not
        // locally modified.
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, e) => new CadIncidentInvolvedVehicle(_context, dto, e, Incident), updateContext);
    }

    public void UpdateFromEdit(InvolvedVehicle vehicle, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        string VehicleToKey(InvolvedVehicle v)
        {
            // A vehicle with no key gets a fresh random GUID string, so two keyless edits never
            // match each other or an existing entry.
            return v.Key ?? Guid.NewGuid().ToString();
        }

        // The same isLocalModified value goes to both the update path and the create path.
        AddOrUpdate(vehicle, VehicleToKey, (model, v, e) => model.UpdateFromVehicleEditDto(v, e, isLocalModified), (v, key, i) => new CadIncidentInvolvedVehicle(_context, v, i, Incident, isLocalModified), updateContext);
    }
}
