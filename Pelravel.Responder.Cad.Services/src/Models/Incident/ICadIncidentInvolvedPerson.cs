/*
 * Person involved in an incident, with name parts, contact details, physical description as
 * code-table values, licence details, addresses and ANIALI records. It shares a key, roles and
 * local-modified state with vehicles, and GetDto turns it into a streaming Subject DTO.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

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
    /// Date of birth and Age are separate nullable values, so either may be known without the
    /// other.
    /// </summary>
    DateOnly? DateOfBirth { get; }
    int? Age { get; }
    double? Height { get; }
    double? Weight { get; }
    string DriverLicenseNumber { get; }
    string Comment { get; }
    string DriverLicenseState { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? DriverLicenseStateCode { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? Race { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? Gender { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? Build { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? HairColor { get; }
    Core.Configuration.Models.Shared.CodeTable.Code? EyeColor { get; }
    IReadOnlyCollection<ICadIncidentLocation> Address { get; }
    IReadOnlyCollection<ICadANIALI> ANIALI { get; }
    Subject GetDto();
}
