/*
 * Resolves string keys to code-table codes for incidents, units, personnel, people and vehicles,
 * returns whole code tables for dispositions, agencies and roles, and looks up categorized unit
 * statuses. WaitUntilProvisioned is the only asynchronous member and takes a cancellation token,
 * while every lookup is synchronous. A caller that needs provisioned data can await it before
 * making lookups.
 */
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadCodedValueSource
    {
        // lifecycle
        Task WaitUntilProvisioned(CancellationToken cancellationToken);

        /// <summary>
        /// Nature and its modifying circumstance are resolved by separate methods, so each key must
        /// be looked up in its own table.
        /// </summary>
        Code GetIncidentNature(string key);
        Code GetIncidentNatureModifyingCircumstance(string key);

        Code GetUnitCapability(string key);
        Code GetUnitStatus(string key);

        Code GetUnitStatusCategory(string key);

        Code GetIncidentBeat(string key);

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
        /// These methods take no key and return an entire table, for callers that need every entry
        /// rather than one code.
        /// </summary>
        CodeTable GetDispositionCodeTable();
        CodeTable GetJurisdictionTrustedAgenciesAreasCodeTable();
        CodeTable GetTrustedAgenciesCodeTable();
        CodeTable GetRolesCodeTable();
        CodeTable GetVehicleRolesCodeTable();

        /// <summary>
        /// The singular form looks up one categorized status by key, and the plural form returns
        /// all of them as a sequence.
        /// </summary>
        ICategorizedUnitStatus GetCategorizedUnitStatus(string key);
        IEnumerable<ICategorizedUnitStatus> GetCategorizedUnitStatuses();
    }
}
