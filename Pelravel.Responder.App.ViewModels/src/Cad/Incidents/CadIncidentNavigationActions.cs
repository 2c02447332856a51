/*
 * Navigation actions for an incident: its summary, one of its detail tabs, or the map.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

public enum CadIncidentNavigationActions
  {
    ShowSummary,
    ShowMoreInfoTab,
    ShowHazardsTab,
    ShowUnitsTab,
    ShowPeopleTab,
    ShowVehiclesTab,
    ShowCommentsTab,
    ShowMap,
    ShowMapAndNavigate,
    ShowDispositionsTab
  }
