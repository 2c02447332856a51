/*
 * Vehicle involved in an incident: plate, licence state, expiry as a YearMonth, year, Vin, owner
 * and comment, plus code-table values for licence type, make, model, colours and style. GetDto
 * turns it into the streaming InvolvedVehicle DTO.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentInvolvedVehicle : ICadIncidentInvolvedShared, IEntitySource
{
    string? LicensePlate { get; }
    string? LicenseState { get; }
    YearMonth? LicenseExpirationDate { get; }
    int? Year { get; }
    string MakeAlias { get; }
    string ModelAlias { get; }
    string Vin { get; }
    string Owner { get; }
    string Comment { get; }
    Code? LicenseType { get; }
    Code? LicenseStateCode { get; }
    Code? Make { get; }
    Code? Model { get; }
    Code? PrimaryColor { get; }
    Code? SecondaryColor { get; }
    Code? Style { get; }
    InvolvedVehicle GetDto();
}
