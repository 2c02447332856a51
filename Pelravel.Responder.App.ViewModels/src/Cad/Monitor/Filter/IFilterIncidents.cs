namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

using Services.Cad.Models.Incident;

/// <summary>
///   Provides an ability to filter for the CAD incident monitor.
/// </summary>
public interface IFilterIncidents
  {
    /// <returns>whether the item should be shown in the monitor. in a map or list view</returns>
    bool ShowIncident(ICadIncident incident);
  }
