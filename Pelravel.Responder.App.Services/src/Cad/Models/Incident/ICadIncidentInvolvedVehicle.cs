/*
 * Describes a vehicle involved in an incident: plate and licence details, year, make and model
 * aliases, Vin, owner and comment, with make, model, colours, style and licence type also given as
 * Codes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentInvolvedVehicle : ICadIncidentInvolvedShared, IEntitySource
{
    string LicensePlate { get; }
    string LicenseState { get; }
    /// <summary>
    /// Expiry is a YearMonth with no day part, and it may be null.
    /// </summary>
    YearMonth? LicenseExpirationDate { get; }
    int? Year { get; }
    string MakeAlias { get; }
    string ModelAlias { get; }
    string Vin { get; }
    string Owner { get; }
    string Comment { get; }

    Code LicenseType { get; }
    Code LicenseStateCode { get; }
    Code Make { get; }
    Code Model { get; }
    Code PrimaryColor { get; }
    Code SecondaryColor { get; }
    Code Style { get; }
    
    /// <summary>
    /// Maps the vehicle into the InvolvedVehicle transfer type.
    /// </summary>
    InvolvedVehicle GetDto();
}
