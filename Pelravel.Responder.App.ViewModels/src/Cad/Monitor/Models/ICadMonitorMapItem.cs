/*
 * Defines what a dispatch monitor item must offer so it can be drawn as a map graphic, filtered,
 * destroyed, given a context menu and opened for details. It also defines the two ways the monitor
 * can show its items.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

public enum MonitorDisplayType
{
    Map,
    Tabular,
}

public interface ICadMonitorMapItem
    : ICadMapItem,
        IMapGraphicViewModel,
        IDestructible,
        IFilterable
{
    IEnumerable<MenuItemViewModel> ContextMenu { get; }

    ICommand ShowDetailsCommand { get; }

    bool IsVisibleForCurrentUnit { get; }

    void ShowDetails();
}
