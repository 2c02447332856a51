/*
 * Groups what an incident details screen needs: permission checks, the navigation context and the
 * report numbers view model.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

/// <summary>
///   View model of an expanded CAD incident.
/// </summary>
public interface ICadIncidentDetailsViewModel
  {
    ICadIncidentPermissionsViewModel Permissions { get; }
    INavigationContext NavigationContext { get; }

    ICadReportNumbersViewModel ReportNumbers { get; }
  }
