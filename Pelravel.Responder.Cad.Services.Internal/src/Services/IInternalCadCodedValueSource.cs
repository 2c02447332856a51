/*
 * Adds to the coded value source one string name per code table used by the forms. The tables
 * cover coverage areas, vehicles, roles, sectors, beats, current unit status, disposition,
 * incident nature, modifying circumstances, priority, vehicle plate, make, model, colour, style
 * and role, subject roles, and person race, gender, build, hair and eye colour.
 */
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface IInternalCadCodedValueSource : ICadCodedValueSource
{
    string CoverageAreaName { get; }

    string VehicleName { get; }

    string RoleName { get; }

    string SectorName { get; }

    string BeatName { get; }

    string CurrentAgencyUnitStatusName { get; }

    string DispositionName { get; }

    string IncidentNatureName { get; }

    string IncidentNatureModifyingCircumstanceName { get; }

    string IncidentPriorityName { get; }

    string VehicleLicensePlateTypeName { get; }

    string VehicleLicensePlateStateName { get; }

    string VehicleMakeName { get; }

    string VehicleModelName { get; }

    string VehicleColorName { get; }

    string VehicleStyleName { get; }

    string VehicleRoleName { get; }

    string SubjectRolesName { get; }

    string PersonRaceName { get; }

    string PersonGenderName { get; }

    string PersonBuildName { get; }

    string PersonHairColorName { get; }

    string PersonEyeColorName { get; }
}
