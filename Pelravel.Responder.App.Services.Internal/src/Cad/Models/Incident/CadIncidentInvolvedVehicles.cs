/*
 * Collects an incident's involved vehicles keyed by DTO key and keeps them current from two
 * sources: streamed DTO batches through the base UpdateFromDtos, and single local edits through
 * AddOrUpdate. The two paths differ in the local-modified flag they leave on a vehicle.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInvolvedVehicles
    : BaseIncidentSubModelCollection<string, ICadIncidentInvolvedVehicle, CadIncidentInvolvedVehicle>,
        ICadIncidentInvolvedVehicles
{
    private readonly ICadContextInternal _context;

    public CadIncidentInvolvedVehicles(ICadIncidentInternal parent, ICadContextInternal context)
        : base(parent)
    {
        _context = context;
    }

    public void UpdateFromDtos(
        ICollection<InvolvedVehicle> dtos,
        ICadUpdateContext updateContext
    )
    {
        static string DtoToKey(InvolvedVehicle dto) => dto.Key;

        static void UpdateExistingModel(
            CadIncidentInvolvedVehicle model,
            InvolvedVehicle dto,
            ICadUpdateContext updateContext
        ) => model.UpdateFromDto(dto, updateContext);

        // Neither the updater nor the factory passes a flag, so vehicles touched by a streamed
        // batch end with IsLocalModified false.
        UpdateFromDtos(
            dtos,
            DtoToKey,
            UpdateExistingModel,
            (dto, updateContext) => new CadIncidentInvolvedVehicle(_context, dto, updateContext, Incident),
            updateContext
        );
    }

    /// <summary>
    /// Updates an existing vehicle from vehicle edit data, or adds a new one if not found.
    /// </summary>
    /// <param name="vehicle">The edited vehicle data</param>
    /// <param name="isLocalModified">When true, sets IsLocalModified = true to indicate the vehicle has local modifications not yet synced with the backend</param>
    public void UpdateFromEdit(
        InvolvedVehicle vehicle,
        ICadUpdateContext updateContext,
        bool isLocalModified = true
    )
    {
        // A vehicle without a key gets a fresh Guid string as its lookup key, which no existing
        // entry has, so it is added rather than merged.
        string VehicleToKey(InvolvedVehicle v) => v.Key ?? Guid.NewGuid().ToString();

        AddOrUpdate(
            vehicle,
            VehicleToKey,
            (model, v, ctx) =>
            {
                // Existing and new vehicles both take the caller's flag, which defaults to true
                // for edits.
                model.UpdateFromVehicleEditDto(v, ctx, isLocalModified);
            },
            (v, key, ctx) => new CadIncidentInvolvedVehicle(_context, v, ctx, Incident, isLocalModified),
            updateContext
        );
    }
}
