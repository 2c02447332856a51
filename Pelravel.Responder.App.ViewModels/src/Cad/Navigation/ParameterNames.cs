/*
 * Holds the keys under which dispatch navigation passes values between screens. A value is found
 * by its string, so sender and receiver must use the same constant.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Navigation;

/// <summary>
/// Shares its name with the parameter-name classes of the records and global areas, so a file that
/// imports more than one of them needs a qualified or aliased name.
/// </summary>
public static class ParameterNames
{
    public const string CanSkipIncidentLink = "CanSkipIncidentLink";
    public const string Incident = "Incident";
    public const string IncidentNavParam = "IncidentNavParam";
    public const string Unit = "Unit";
    public const string Dispositions = "Dispositions";
    public const string Details = "Details";
    public const string SelectedItem = "SelectedItem";
    public const string StatusUpdateInfo = "StatusUpdateInfo";
    public const string Model = "Model";
    public const string EntityData = "EntityData";
    public const string VehicleData = "VehicleData";
    public const string PreviousIncident = "PreviousIncident";
    public const string Actions = "Actions";
    public const string Action = "Action";
    public const string TargetFormInfo = "TargetFormInfo";
    public const string MapContext = "MapContext";
    public const string Search = "Search";
    public const string PremiseHazard = "PremiseHazard";
    public const string EvidenceId = "EvidenceId";
}
