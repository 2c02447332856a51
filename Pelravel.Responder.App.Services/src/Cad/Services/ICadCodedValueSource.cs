/*
 * Maps CAD keys to display codes and exposes whole code tables for incidents, units, people,
 * vehicles and roles. Callers await WaitUntilProvisioned before trusting any lookup, since earlier
 * calls may yield null. Single-key getters return one Code, table getters return a full CodeTable,
 * and the categorized unit status members give the same unit statuses by key or as a complete
 * enumeration.
 */
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadCodedValueSource
{

    /// <summary>
    /// Until called the coded value source may return null for anything
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task WaitUntilProvisioned(CancellationToken cancellationToken);

    /// <summary>
    /// Incident and unit lookups each take one key and return one Code; callers must allow for a
    /// null result.
    /// </summary>
    Code GetIncidentNature(string key);
    Code GetIncidentNatureModifyingCircumstance(string key);
    Code GetUnitCapability(string key);
    Code GetUnitStatus(string key);
    Code GetUnitStatusCategory(string key);
    Code GetIncidentBeat(string key);
    Code GetIncidentSector(string key);
    Code GetIncidentArea(string key);
    Code GetIncidentStatus(string key);
    Code GetIncidentSource(string key);
    Code GetCadRole(string key);
    Code GetPersonnel(string key);

    /// <summary>
    /// Person description lookups use the same key-to-Code shape as the lookups above.
    /// </summary>
    Code GetPersonRace(string key);
    Code GetPersonGender(string key);
    Code GetPersonBuild(string key);
    Code GetPersonHairColor(string key);
    Code GetPersonEyeColor(string key);

    /// <summary>
    /// Vehicle lookups use the same key-to-Code shape.
    /// </summary>
    Code GetVehicleLicenseState(string key);
    Code GetVehicleLicenseType(string key);
    Code GetVehicleMake(string key);
    Code GetVehicleModel(string key);
    Code GetVehicleColor(string key);
    Code GetVehicleStyle(string key);
    Code GetVehicleRole(string key);

    /// <summary>
    /// These return a whole CodeTable, not one entry, so a caller can enumerate every value.
    /// </summary>
    CodeTable GetDispositionCodeTable();
    CodeTable GetJurisdictionTrustedAgenciesAreasCodeTable();
    CodeTable GetTrustedAgenciesCodeTable();
    CodeTable GetRolesCodeTable();
    CodeTable GetVehicleRolesCodeTable();
    CodeTable GetModifyingCircumstancesCodeTable();

    /// <summary>
    /// Gives unit statuses in categorized form, either one by key or all of them at once.
    /// </summary>
    ICategorizedUnitStatus GetCategorizedUnitStatus(string key);
    IEnumerable<ICategorizedUnitStatus> GetCategorizedUnitStatuses();

}
