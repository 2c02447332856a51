/*
 * Mirrors an observable collection of assigned-unit view models as map items. Each unit that has a
 * UnitId gets one graphic, empty until it has a position, and one CadUnitViewModel keyed by that
 * id. While a collection is observed, its adds and removes are applied to the layer. StopObserving
 * detaches the handler and destroys all items. An optional incident key is passed to every unit
 * view model created after Observe sets it.
 */
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.App.ViewModels.Cad.Notification;


namespace Pelravel.Responder.App.ViewModels.Cad.Units;

/// <seealso cref="Cad.Notification.CadBookOnAwareMapGraphicsLayer{CadUnitViewModel}" />
/// <seealso cref="ICadMapItemCollection{ICadMonitorMapItem}" />
public class AssignedUnitsViewModel : CadBookOnAwareMapGraphicsLayer<CadUnitViewModel>,
    ICadMapItemCollection<ICadMonitorMapItem>
{
    private readonly IUiContext _uiContext;
    /// <summary>
    /// The collection currently observed, or null when nothing is observed.
    /// </summary>
    private ObservableCollection<CadIncidentAssignedUnitViewModel> _assignedUnitVms;
    private ICadIncidentKey _incidentKeyContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssignedUnitsViewModel"/> class.
    /// </summary>
    /// <param name="uiContext">The UI context.</param>
    /// <param name="bookOnState">State of the selected Cad book.</param>
    public AssignedUnitsViewModel(IUiContext uiContext, ICadBookOnStateViewModel bookOnState)
        : base(bookOnState)
    {
        _uiContext = uiContext;
    }

    /// <summary>
    /// Observes the specified items.
    /// </summary>
    /// <param name="items">The items.</param>
    /// <param name="incidentKeyContext">The incident key context.</param>
    public void Observe(ObservableCollection<CadIncidentAssignedUnitViewModel> items, ICadIncidentKey incidentKeyContext = null)
    {
        // ObservableCollection does not override Equals, so this compares references. Passing the
        // same instance again does nothing, even with a different incident key.
        if (!Equals(items, _assignedUnitVms))
        {
            // The key is set before any unit is added, so each unit view model created below gets
            // it.
            _incidentKeyContext = incidentKeyContext;
            // Detaches from the previous collection and destroys its items before the new
            // collection is loaded.
            StopObserving();

            // A null collection leaves the layer empty and nothing observed.
            if (items != null)
            {
                _assignedUnitVms = items;
                _assignedUnitVms.ForEach(x => Add(x.Unit));

                _assignedUnitVms.CollectionChanged += ItemsOnCollectionChanged;
            }
        }
    }

    /// <summary>
    /// Stops the observing items.
    /// </summary>
    public void StopObserving()
    {
        if (_assignedUnitVms != null)
        {
            _assignedUnitVms.CollectionChanged -= ItemsOnCollectionChanged;
            _assignedUnitVms = null;

            ClearAndDestroyItems();
        }
    }

    /// <inheritdoc />
    public IReadOnlyCollection<ICadMonitorMapItem> GetSelectedItems()
    {
        return SelectedItems;
    }

    private void Add(ICadUnit unit)
    {
        // Units without a UnitId are skipped, and so are ids already in the layer. For example,
        // two entries with the same id produce a single map item.
        if (unit is { UnitId: not null } && !ContainsKey(unit.UnitId))
        {
            var graphic = Layer.AddGraphic(null); // empty until we get a position
            var vm = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitViewModel, Core.Mapping.ViewModels.MapContext.IMapContext, Core.Mapping.ViewModels.Layers.IMapGraphic, ICadUnit>(MapContext, graphic, unit);
            vm.IncidentContext = _incidentKeyContext;
            Add(vm);
        }
    }

    private void Remove(ICadUnit unit)
    {
        // Removal is by UnitId, so a unit without one is ignored here just as it was when added.
        if (unit is { UnitId: not null })
        {
            RemoveAndDestroy(unit.UnitId);
        }
    }

    private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // For a Replace action, the old units are removed before the new ones are added, so a
        // new entry with the same UnitId gets a map item again.
        e.OldItems?.OfType<CadIncidentAssignedUnitViewModel>().ForEach(x => Remove(x.Unit));
        e.NewItems?.OfType<CadIncidentAssignedUnitViewModel>().ForEach(x => Add(x.Unit));

        // A Reset event carries no OldItems, so the lines above remove nothing and the layer is
        // cleared here instead.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            Clear();
        }
    }
}
