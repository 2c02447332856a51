namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

using Services.Cad.Models.Unit;

/// <summary>
///   Provides an ability to filter for the CAD unit monitor.
/// </summary>
public interface IFilterUnits
  {
    /// <returns>whether the item should be shown in the monitor. in a map or list view</returns>
    bool ShowUnit(ICadUnit unit);
  }
