/*
 * Resolves CAD coded values from named code tables held by the code table service. Each public
 * getter pairs a fixed table name with the caller's key and passes both to GetCode. GetCode tries
 * the key as an id and then as a code, and returns null when the service gives back no table. The
 * *Name properties expose those same table names, so other services can fetch or match the tables
 * directly. A unit status is paired with its category by reading the statusCategoryKey attribute
 * on the status code and looking that key up in the categories table. No state is kept beyond the
 * injected services.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
    public class CadCodedValueSource : IInternalCadCodedValueSource
    {
        private readonly ILogger<CadCodedValueSource> _logger;
        private readonly ICodeTableService _codeTableService;
        #region Code Tables Keys
        /// <summary>
        /// Names of tables in the code table service. Each getter below is bound to one of these,
        /// so changing a value here changes which table every matching lookup and Name property
        /// reads.
        /// </summary>
        private const string IncidentNature = "cad.incident.natures";
        private const string IncidentNatureModifyingCircumstance = "cad.incident.nature.modifyingCircumstances";
        private const string UnitCapability = "cad.shared.unit.capabilities";
        private const string UnitStatus = "cad.shared.unit.status";
        /// <summary>
        /// Distinct from UnitStatus above. GetUnitStatus and GetCategorizedUnitStatus read the
        /// shared table, while GetCategorizedUnitStatuses lists the codes of this table.
        /// </summary>
        private const string CurrentAgencyUnitStatus = "cad.unit.status";
        private const string UnitStatusCategories = "cad.unit.statusCategories";
        /// <summary>
        /// Not a table name: this is the attribute on a unit status code whose value is the key of
        /// that status's entry in the UnitStatusCategories table.
        /// </summary>
        private const string UnitStatusCategoryAttribute = "statusCategoryKey";
        private const string IncidentBeat = "cad.shared.jurisdiction.beats";
        private const string IncidentStatus = "cad.shared.incident.status";
        private const string IncidentSource = "cad.incident.sources";
        private const string CadRole = "cad.shared.subject.roles";
        private const string Dispositions = "cad.incident.dispositions";

        private const string CadJurisdictionTrustedAreas = "cad.jurisdiction.trustedAgencies.areas";
        private const string CadJurisdictionSectors = "cad.shared.jurisdiction.sectors";
        private const string CadRoles = "cad.roles";
        private const string CadPriorities = "cad.incident.priorities";
        /// <summary>
        /// Same table name that CadIdentityService reads to find the user's agency.
        /// </summary>
        private const string CadTrustedAgencies = "cad.trustedAgencies";
        private const string Personnel = "personnel";

        // CodeTables for Person and Vehicle form
        private const string PersonRace = "cad.shared.person.races";
        private const string PersonGender = "cad.shared.person.genders";
        private const string PersonBuild = "cad.shared.person.builds";
        private const string PersonHairColor = "cad.shared.person.hairColors";
        private const string PersonEyeColor = "cad.shared.person.eyeColors";
        private const string Vehicle = "vehicle";
        private const string VehicleLicenseState = "vehicle.license.states";
        private const string VehicleLicenseType = "cad.shared.vehicle.license.types";
        private const string VehicleMake = "cad.shared.vehicle.makes";
        private const string VehicleModel = "cad.shared.vehicle.models";
        private const string VehicleColor = "cad.shared.vehicle.colors";
        private const string VehicleStyle = "cad.shared.vehicle.styles";
        private const string VehicleRole = "cad.shared.vehicle.roles";

        #endregion
        public CadCodedValueSource(
            ILogger<CadCodedValueSource> logger,
            ICodeTableService codeTableService)
        {
            _logger = logger;
            _codeTableService = codeTableService;
        }

        /// <summary>
        /// Each of these returns a constant table name, so callers can ask the code table service
        /// for a whole table without repeating the string.
        /// </summary>
        public string TrustedAreaName => CadJurisdictionTrustedAreas;
        public string VehicleName => Vehicle;
        public string RoleName => CadRoles;
        public string SectorName => CadJurisdictionSectors;
        public string BeatName => IncidentBeat;
        public string CurrentAgencyUnitStatusName => CurrentAgencyUnitStatus;
        public string DispositionName => Dispositions;
        public string PersonnelName => Personnel;
        public string IncidentNatureName => IncidentNature;
        public string IncidentNatureModifyingCircumstanceName => IncidentNatureModifyingCircumstance;
        public string IncidentPriorityName => CadPriorities;
        public string VehicleLicensePlateTypeName => VehicleLicenseType;
        public string VehicleLicensePlateStateName => VehicleLicenseState;
        public string VehicleMakeName => VehicleMake;
        public string VehicleModelName => VehicleModel;
        public string VehicleColorName => VehicleColor;
        public string VehicleStyleName => VehicleStyle;
        public string VehicleRoleName => VehicleRole;
        public string SubjectRolesName => CadRole;

        public string PersonRaceName => PersonRace;
        public string PersonGenderName => PersonGender;
        public string PersonBuildName => PersonBuild;
        public string PersonHairColorName => PersonHairColor;
        public string PersonEyeColorName => PersonEyeColor;

        /// <summary>
        /// Lets callers wait until the code table service has finished provisioning before they
        /// depend on lookups; the token is forwarded unchanged.
        /// </summary>
        public Task WaitUntilProvisioned(CancellationToken cancellationToken)
        {
            return _codeTableService.WaitUntilProvisionedAsync(cancellationToken);
        }

        /// <summary>
        /// Each single-code getter below passes its fixed table name and the caller's key to
        /// GetCode. A key may therefore be either an entry's id or its code value, and a missing
        /// table or unmatched key returns null.
        /// </summary>
        public Code GetIncidentNature(string key)
        {
            return GetCode(IncidentNature, key);
        }

        public Code GetIncidentNatureModifyingCircumstance(string key)
        {
            return GetCode(IncidentNatureModifyingCircumstance, key);
        }

        public Code GetUnitCapability(string key)
        {
            return GetCode(UnitCapability, key);
        }

        public Code GetUnitStatus(string key)
        {
            return GetCode(UnitStatus, key);
        }

        public Code GetUnitStatusCategory(string key)
        {
            return GetCode(UnitStatusCategories, key);
        }

        public Code GetPersonnel(string key)
        {
            return GetCode(Personnel, key);
        }

        public Code GetIncidentBeat(string key)
        {
            return GetCode(IncidentBeat, key);
        }

        public Code GetIncidentSector(string key)
        {
            return GetCode(CadJurisdictionSectors, key);
        }

        public Code GetIncidentArea(string key)
        {
            return GetCode(CadJurisdictionTrustedAreas, key);
        }

        public Code GetIncidentStatus(string key)
        {
            return GetCode(IncidentStatus, key);
        }

        public Code GetIncidentSource(string key)
        {
            return GetCode(IncidentSource, key);
        }

        public Code GetCadRole(string key)
        {
            return GetCode(CadRole, key);
        }

        public Code GetPersonRace(string key)
        {
            return GetCode(PersonRace, key);
        }

        public Code GetPersonGender(string key)
        {
            return GetCode(PersonGender, key);
        }

        public Code GetPersonBuild(string key)
        {
            return GetCode(PersonBuild, key);
        }

        public Code GetPersonHairColor(string key)
        {
            return GetCode(PersonHairColor, key);
        }

        public Code GetPersonEyeColor(string key)
        {
            return GetCode(PersonEyeColor, key);
        }

        public Code GetVehicleLicenseType(string key)
        {
            return GetCode(VehicleLicenseType, key);
        }

        public Code GetVehicleLicenseState(string key)
        {
            return GetCode(VehicleLicenseState, key);
        }

        public Code GetVehicleMake(string key)
        {
            return GetCode(VehicleMake, key);
        }

        public Code GetVehicleModel(string key)
        {
            return GetCode(VehicleModel, key);
        }

        public Code GetVehicleColor(string key)
        {
            return GetCode(VehicleColor, key);
        }

        public Code GetVehicleStyle(string key)
        {
            return GetCode(VehicleStyle, key);
        }

        public Code GetVehicleRole(string key)
        {
            return GetCode(VehicleRole, key);
        }

        /// <summary>
        /// Unlike the single-code getters, these return the whole table exactly as the code table
        /// service returns it.
        /// </summary>
        public CodeTable GetDispositionCodeTable()
        {
            return _codeTableService.GetCodeTable(Dispositions);
        }

        public CodeTable GetTrustedAgenciesCodeTable()
        {
            return _codeTableService.GetCodeTable(CadTrustedAgencies);
        }

        public CodeTable GetJurisdictionTrustedAgenciesAreasCodeTable()
        {
            return _codeTableService.GetCodeTable(CadJurisdictionTrustedAreas);
        }

        public CodeTable GetRolesCodeTable()
        {
            return _codeTableService.GetCodeTable(CadRoles);
        }

        /// <summary>
        /// VehicleRoleName returns the VehicleRole constant, so this reads the same table as
        /// GetVehicleRole.
        /// </summary>
        public CodeTable GetVehicleRolesCodeTable()
        {
            return _codeTableService.GetCodeTable(VehicleRoleName);
        }

        public CodeTable GetModifyingCircumstancesCodeTable()
        {
            return _codeTableService.GetCodeTable(IncidentNatureModifyingCircumstance);
        }

        public IEnumerable<ICategorizedUnitStatus> GetCategorizedUnitStatuses()
        {
            // Reads the current agency status table, not the shared table that GetUnitStatus uses.
            CodeTable unitStatus = _codeTableService.GetCodeTable(CurrentAgencyUnitStatus);
            // Builds one CategorizedUnitStatus per code and materialises the list, so categories
            // are resolved once here. A status whose category is not found still appears, paired
            // with null. A missing table returns null rather than an empty list.
            return unitStatus?.Codes.Select(x => new CategorizedUnitStatus(x, GetUnitStatusCategory(x))).ToList();
        }

        public ICategorizedUnitStatus GetCategorizedUnitStatus(string key)
        {
            // Null or empty keys return null without logging. Only a non-empty key that matches no
            // shared status code is logged as an error.
            if (!string.IsNullOrEmpty(key))
            {
                Code unitStatus = GetUnitStatus(key);
                if (unitStatus != null)
                {
                    return new CategorizedUnitStatus(unitStatus, GetUnitStatusCategory(unitStatus));
                }
                else
                {
                    _logger.LogError("Categorized unit status not found for key: {key}", key);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the first statusCategoryKey attribute and resolves it with the string overload.
        /// For example, a status whose attribute value is "X" gets the category whose id or code is
        /// "X". If no category is found, the status id is logged and null is returned.
        /// </summary>
        private Code GetUnitStatusCategory(Code unitStatusCode)
        {
            if (unitStatusCode != null)
            {
                string unitStatusCategoryKey = unitStatusCode.Attributes
                    .Where(x => x.Name == UnitStatusCategoryAttribute)
                    .Select(x => x.Value)
                    .FirstOrDefault();

                Code category = GetUnitStatusCategory(unitStatusCategoryKey);
                if (category != null)
                {
                    return category;
                }
                else
                {
                    _logger.LogError("Unit status category not found for unit status: {key}", unitStatusCode?.Id);
                }
            }
            return null;
        }

        private Code GetCode(string codeTableName, string key)
        {
            CodeTable table = _codeTableService.GetCodeTable(codeTableName);
            // The id column is tried first, and the code column is used only when no id matches.
            // For example, key "A1" that is an entry's code but not its id is found by the second
            // call. With a null table both calls short-circuit to null.
            return table?.GetCode("id", key)
                   ?? table?.GetCode("code", key);
        }
    }
}
