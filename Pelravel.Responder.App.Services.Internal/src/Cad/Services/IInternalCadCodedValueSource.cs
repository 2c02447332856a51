/*
 * Extends the coded-value source with read-only names of the code tables for areas, units,
 * incidents, vehicles and persons, so forms can look up each choice list by name.
 */
using Pelravel.Responder.App.Services.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface IInternalCadCodedValueSource : ICadCodedValueSource
{
    string TrustedAreaName { get; }

    string VehicleName { get; }

    string RoleName { get; }

    string SectorName { get; }

    string BeatName { get; }

    /// <summary>
    /// Names the unit status table for the current agency.
    /// </summary>
    string CurrentAgencyUnitStatusName { get; }

    string DispositionName { get; }

    string IncidentNatureName { get; }

    /// <summary>
    /// Modifying circumstances have a table separate from incident nature.
    /// </summary>
    string IncidentNatureModifyingCircumstanceName { get; }

    string IncidentPriorityName { get; }

    string VehicleLicensePlateTypeName { get; }

    string VehicleLicensePlateStateName { get; }

    /// <summary>
    /// Vehicle make and model are separate tables, each with its own name.
    /// </summary>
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
