/*
 * Describes a person involved in an incident. On top of the shared key, roles and local-edit flag
 * it adds names, contact details, identity, physical and licence details. Licence state appears
 * both as text and as a Code, and descriptive traits are Codes. A person can have several
 * addresses and ANIALI records. GetDto converts the person into the Subject transfer type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentInvolvedPerson : ICadIncidentInvolvedShared, IEntitySource
{
    string ContactRequested { get; }
    string FirstName { get; }
    string MiddleName { get; }
    string LastName { get; }
    string FullName { get; }

    string Suffix { get; }
    string Phone { get; }
    /// <summary>
    /// DateOfBirth and Age are stored separately, and either may be null.
    /// </summary>
    DateOnly? DateOfBirth { get; }
    int? Age { get; }
    double? Height { get; }
    double? Weight { get; }
    string DriverLicenseNumber { get; }
    string Comment { get; }
    string DriverLicenseState { get; }

    Code DriverLicenseStateCode { get; }
    Code Race { get; }
    Code Gender { get; }
    Code Build { get; }
    Code HairColor { get; }
    Code EyeColor { get; }
    
    IReadOnlyCollection<ICadIncidentLocation> Address { get; }
    IReadOnlyCollection<ICadANIALI> ANIALI { get; }

    Subject GetDto();
}
