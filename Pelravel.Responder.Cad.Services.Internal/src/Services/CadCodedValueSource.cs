/*
 * Resolves coded values, such as incident natures, unit statuses and person and vehicle
 * descriptors, from named code tables held by the code table service. Each table name is a private
 * constant. The Name properties hand these strings to callers, the single-key Get methods look a
 * key up through GetCode, and the CodeTable methods return whole tables. A unit status is joined
 * to its category by reading the status code's statusCategoryKey attribute and looking that value
 * up in the status categories table. Nothing is cached here, so every lookup asks the code table
 * service again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.Services.Internal.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Statuses;

namespace Pelravel.Responder.Cad.Services.Internal.Services
{
    public class CadCodedValueSource : IInternalCadCodedValueSource
    {
        /// <summary>
        /// This is the only state the class holds, and every table below is fetched through it on
        /// each call.
        /// </summary>
        private readonly ICodeTableService _codeTableService;
    
        /// <summary>
        /// These are the names of the code tables read here; the public Name properties below
        /// expose many of them so other code addresses the same tables.
        /// </summary>
        private const string IncidentNature = "cad.incident.natures";
        private const string IncidentNatureModifyingCircumstance = "cad.incident.nature.modifyingCircumstances";
        private const string UnitCapability = "cad.shared.unit.capabilities";
        private const string UnitStatus = "cad.shared.unit.status";
        private const string CurrentAgencyUnitStatus = "cad.unit.status";
        private const string UnitStatusCategories = "cad.unit.statusCategories";
        /// <summary>
        /// This attribute on a unit status code holds the key of the status's category in the
        /// status categories table; only the private GetUnitStatusCategory(Code) reads it.
        /// </summary>
        private const string UnitStatusCategoryAttribute = "statusCategoryKey";
        private const string IncidentBeat = "cad.shared.jurisdiction.beats";
        private const string IncidentStatus = "cad.shared.incident.status";
        private const string CadRole = "cad.shared.subject.roles";
        private const string Dispositions = "cad.incident.dispositions";
        private const string CadJurisdictionTrustedAreas = "cad.jurisdiction.trustedAgencies.areas";
        private const string CadJurisdictionSectors = "cad.shared.jurisdiction.sectors";
        private const string CadRoles = "cad.roles";
        private const string CadPriorities = "cad.incident.priorities";
        private const string CadTrustedAgencies = "cad.trustedAgencies";
        private const string Personnel = "personnel";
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

        public CadCodedValueSource(ICodeTableService codeTableService)
        {
            _codeTableService = codeTableService;
        }

        /// <summary>
        /// Each property returns one table-name constant, but the property name does not always
        /// echo the constant: CoverageAreaName is the trusted-agency areas table, SubjectRolesName
        /// is the subject roles table, and RoleName is the separate cad.roles table.
        /// </summary>
        public string CoverageAreaName => CadJurisdictionTrustedAreas;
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
        /// Returns the code table service's provisioning task unchanged, so waiting and
        /// cancellation behave exactly as that service defines them.
        /// </summary>
        public Task WaitUntilProvisioned(CancellationToken cancellationToken)
        {
            return _codeTableService.WaitUntilProvisionedAsync(cancellationToken);
        }

        /// <summary>
        /// Each single-key lookup below passes its own table to GetCode, so they all share its
        /// id-then-code matching and its null result when nothing matches.
        /// </summary>
        public Code GetIncidentNature(string key) =>
            GetCode(IncidentNature, key);

        public Code GetIncidentNatureModifyingCircumstance(string key) =>
            GetCode(IncidentNatureModifyingCircumstance, key);

        public Code GetUnitCapability(string key) =>
            GetCode(UnitCapability, key);

        public Code GetUnitStatus(string key) =>
            GetCode(UnitStatus, key);

        public Code GetUnitStatusCategory(string key) =>
            GetCode(UnitStatusCategories, key);

        public Code GetPersonnel(string key) =>
            GetCode(Personnel, key);

        public Code GetIncidentBeat(string key) =>
            GetCode(IncidentBeat, key);

        public Code GetIncidentArea(string key) =>
            GetCode(CadJurisdictionTrustedAreas, key);

        public Code GetIncidentStatus(string key) =>
            GetCode(IncidentStatus, key);

        public Code GetCadRole(string key) =>
            GetCode(CadRole, key);

        public Code GetPersonRace(string key) =>
            GetCode(PersonRace, key);

        public Code GetPersonGender(string key) =>
            GetCode(PersonGender, key);

        public Code GetPersonBuild(string key) =>
            GetCode(PersonBuild, key);

        public Code GetPersonHairColor(string key) =>
            GetCode(PersonHairColor, key);

        public Code GetPersonEyeColor(string key) =>
            GetCode(PersonEyeColor, key);

        public Code GetVehicleLicenseType(string key) =>
            GetCode(VehicleLicenseType, key);

        public Code GetVehicleLicenseState(string key) =>
            GetCode(VehicleLicenseState, key);

        public Code GetVehicleMake(string key) =>
            GetCode(VehicleMake, key);

        public Code GetVehicleModel(string key) =>
            GetCode(VehicleModel, key);

        public Code GetVehicleColor(string key) =>
            GetCode(VehicleColor, key);

        public Code GetVehicleStyle(string key) =>
            GetCode(VehicleStyle, key);

        public Code GetVehicleRole(string key) =>
            GetCode(VehicleRole, key);

        /// <summary>
        /// The whole-table accessors go straight to the code table service and skip the id/code
        /// matching that GetCode applies.
        /// </summary>
        public CodeTable GetDispositionCodeTable() =>
            _codeTableService.GetCodeTable(Dispositions);

        public CodeTable GetTrustedAgenciesCodeTable() =>
            _codeTableService.GetCodeTable(CadTrustedAgencies);

        public CodeTable GetJurisdictionTrustedAgenciesAreasCodeTable() =>
            _codeTableService.GetCodeTable(CadJurisdictionTrustedAreas);

        public CodeTable GetRolesCodeTable() =>
            _codeTableService.GetCodeTable(CadRoles);

        /// <summary>
        /// VehicleRoleName returns the VehicleRole constant, so this reads the same table that
        /// GetVehicleRole searches.
        /// </summary>
        public CodeTable GetVehicleRolesCodeTable() =>
            _codeTableService.GetCodeTable(VehicleRoleName);

        /// <summary>
        /// Builds one categorized status for each code in the current agency unit status table;
        /// GetCategorizedUnitStatus searches the shared unit status table instead.
        /// </summary>
        public IEnumerable<ICategorizedUnitStatus> GetCategorizedUnitStatuses()
        {
            var unitStatusesTable = _codeTableService.GetCodeTable(CurrentAgencyUnitStatus);
            // A missing table yields null rather than an empty sequence, so callers must check for
            // null before enumerating.
            if (unitStatusesTable is null)
            {
                return null;
            }
            // ToList runs the projection once, here, so each code's category lookup happens at
            // this call and not again on every enumeration.
            return unitStatusesTable.Codes.Select(x => new CategorizedUnitStatus(x, GetUnitStatusCategory(x))).ToList();
        }

        public ICategorizedUnitStatus GetCategorizedUnitStatus(string key)
        {
            // When 'key' is null or empty '_codeTableService.GetCodeTable(codeTableName).GetCode' will return all elements in the code table
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            // The key is matched against the shared unit status table, first by id and then by
            // code; if neither matches, the method falls through to return null.
            var code = GetUnitStatus(key);
            if (code is not null)
            {
                // The category may be null when no matching category is found; the status is still
                // returned, paired with that null.
                var statusCategory = GetUnitStatusCategory(code);
                return new CategorizedUnitStatus(code, statusCategory);
            }
            return null;
        }

        /// <summary>
        /// Reads the status code's category key and looks it up in the status categories table
        /// through GetCode; a null status code gives null without any lookup.
        /// </summary>
        private Code GetUnitStatusCategory(Code unitStatusCode)
        {
            if (unitStatusCode != null)
            {
                // FirstOrDefault leaves the name null when the attribute is absent, and when
                // several attributes share that name only the first one counts.
                var statusCategoryName = unitStatusCode.Attributes.Where(x => x.Name == UnitStatusCategoryAttribute).Select(x => x.Value).FirstOrDefault();
                return GetUnitStatusCategory(statusCategoryName);
            }
            return null;
        }
        
        /// <summary>
        /// Tries the key against the table's id field first and, only if that gives null, against
        /// its code field; a null table at either step yields null. For example, key "K" with no
        /// entry whose id is "K" but one whose code is "K" returns that entry. The table is fetched
        /// a second time for the fallback attempt.
        /// </summary>
        private Code GetCode(string codeTableName, string key) =>
            _codeTableService.GetCodeTable(codeTableName)?.GetCode("id", key) ?? _codeTableService.GetCodeTable(codeTableName)?.GetCode("code", key);
    }
}
