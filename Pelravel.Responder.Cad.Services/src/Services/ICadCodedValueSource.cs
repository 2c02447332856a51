/*
 * Looks up coded values by key across many code tables: incident nature and circumstances, beats,
 * sectors and areas, statuses, roles, personnel, and person and vehicle descriptors. It also
 * returns whole tables for dispositions, agencies, areas and roles, plus categorized unit
 * statuses. WaitUntilProvisioned is the only asynchronous member and accepts a cancellation token;
 * every other member returns synchronously.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Cad.Services.Models.Statuses;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadCodedValueSource
{
    Task WaitUntilProvisioned(CancellationToken cancellationToken);

    Code GetIncidentNature(string key);
    
    Code GetIncidentNatureModifyingCircumstance(string key);

    Code GetUnitCapability(string key);
    
    Code GetUnitStatus(string key);

    Code GetUnitStatusCategory(string key);

    Code GetIncidentBeat(string key);

    Code GetIncidentSector(string key);

    Code GetIncidentArea(string key);

    Code GetIncidentStatus(string key);

    Code GetCadRole(string key);

    Code GetPersonnel(string key);

    Code GetPersonRace(string key);

    Code GetPersonGender(string key);

    Code GetPersonBuild(string key);

    Code GetPersonHairColor(string key);

    Code GetPersonEyeColor(string key);

    Code GetVehicleLicenseState(string key);

    Code GetVehicleLicenseType(string key);

    Code GetVehicleMake(string key);

    Code GetVehicleModel(string key);

    Code GetVehicleColor(string key);

    Code GetVehicleStyle(string key);

    Code GetVehicleRole(string key);
    
    /// <summary>
    /// These return an entire table and take no key, unlike the single-code getters above.
    /// </summary>
    CodeTable GetDispositionCodeTable();

    CodeTable GetJurisdictionTrustedAgenciesAreasCodeTable();

    CodeTable GetTrustedAgenciesCodeTable();

    CodeTable GetRolesCodeTable();

    CodeTable GetVehicleRolesCodeTable();

    /// <summary>
    /// Unlike the Code getters, these return categorized status objects; the plural form takes no
    /// key and yields a sequence.
    /// </summary>
    ICategorizedUnitStatus GetCategorizedUnitStatus(string key);

    IEnumerable<ICategorizedUnitStatus> GetCategorizedUnitStatuses();
}
