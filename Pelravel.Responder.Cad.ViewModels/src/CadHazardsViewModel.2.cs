/*
 * Lists the premise hazards of a CAD incident. When the incident is initialised, it builds two
 * views over the shared ObservableItems: a sorted default view, and a sorted list view grouped by
 * IsDirectHit. It then subscribes to hazard state changes and fills the items; each later state
 * change rebuilds the items on the UI thread. Teardown unsubscribes and destroys both views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadHazardsViewModel : CadIncidentItemsBaseChild<CadHazardViewModel> {

    private ICollectionView _collectionView;
    private ICollectionView _groupedItems;

    public CadHazardsViewModel(ILogger<CadHazardsViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext, Resources.Cad_PremiseHazardsTitle) {
    }

    public override string Icon {
        get => "IconHazard";
    }

    public override bool HasCount {
        get => true;
    }

    public override int Count {
        get => ObservableItems.Count;
    }

    public ICollectionView GroupedItems => _groupedItems;

    public override string NoContentText {
        get => Resources.Cad_HazardsNone;
    }

    protected override void OnCadIncidentInitialized(ICadIncident cadIncident) {
        base.OnCadIncidentInitialized(cadIncident);

        // Marked as loading before the first refresh; RefreshHazards then resets IsLoading from
        // HasHazards.
        IsLoading = true;

        InitialiseCollections(ObservableItems);

        cadIncident.Hazards.StateChanged += HazardsOnStateChanged;
        RefreshHazards(cadIncident);
    }

    protected override void OnCadIncidentDestroyed() {
        base.OnCadIncidentDestroyed();

        DestroyCollections();

        // Skipped when there is no incident or it has no hazards object.
        if (_incident?.Hazards != null) {
            _incident.Hazards.StateChanged -= HazardsOnStateChanged;
        }
    }

    /// <summary>
    /// The refresh is routed through DispatchOnUi rather than run in the handler, and it uses the
    /// current _incident rather than the sender.
    /// </summary>
    private void HazardsOnStateChanged(object sender, EventArgs e) {
        DispatchRefreshHazards(_incident);
    }

    private void DispatchRefreshHazards(ICadIncident cadIncident) {
        DispatchOnUi(() => RefreshHazards(cadIncident));
    }

    /// <summary>
    /// Items are rebuilt from scratch on each call. They are cleared while HasHazards is false or
    /// the list is null; otherwise they are replaced by one CadHazardViewModel per hazard. Count is
    /// raised explicitly because it only reads ObservableItems.Count.
    /// </summary>
    private void RefreshHazards(ICadIncident cadIncident) {
        if (IsHazardsDownloading(cadIncident) || cadIncident.Hazards.Hazards == null) {
            ObservableItems.Clear();
        } else {
            ObservableItems.Clear();
            ObservableItems.AddRange(cadIncident.Hazards.Hazards.Select(x => new CadHazardViewModel(x)));
        }

        UpdateIsLoading(cadIncident);
        UpdateState();

        RaisePropertyChanged(nameof(Count));
    }

    /// <summary>
    /// HasHazards being false is treated as still downloading, so IsLoading stays true until it
    /// turns true.
    /// </summary>
    private bool IsHazardsDownloading(ICadIncident cadIncident) {
        return !cadIncident.Hazards.HasHazards;
    }

    protected override void UpdateIsLoading(ICadIncident cadIncident) {
        IsLoading = IsHazardsDownloading(cadIncident);
    }

    private void InitialiseCollections(IList collection) {
        _collectionView = Context.CollectionViewManager.GetDefaultView(collection);
        _groupedItems = Context.CollectionViewManager.GetListView(collection);

        // Both views get the same keys in order; for example, a direct hit at distance 50 sorts
        // before a non-hit at distance 10, because IsDirectHit descending is applied before
        // Distance ascending.
        foreach (var sortDescription in GetSortDescriptions()) {
            _collectionView.SortDescriptions.Add(sortDescription);
            _groupedItems.SortDescriptions.Add(sortDescription);
        }

        // Only the list view is grouped; the property change tells bindings that GroupedItems now
        // refers to a new view.
        _groupedItems.GroupDescriptions.Add(new PropertyGroupDescription(nameof(CadHazardViewModel.IsDirectHit)));

        RaisePropertyChanged(nameof(GroupedItems));
    }

    private static IEnumerable<SortDescription> GetSortDescriptions() {
        yield return new SortDescription(nameof(CadHazardViewModel.IsDirectHit), SortDirection.Descending);
        yield return new SortDescription(nameof(CadHazardViewModel.Distance), SortDirection.Ascending);
        yield return new SortDescription(nameof(CadHazardViewModel.DisplayOrder), SortDirection.Ascending);
        yield return new SortDescription(nameof(CadHazardViewModel.Priority), SortDirection.Descending);
        yield return new SortDescription(nameof(CadHazardViewModel.Type), SortDirection.Ascending);
        yield return new SortDescription(nameof(CadHazardViewModel.Title), SortDirection.Ascending);
    }

    /// <summary>
    /// Takes the first item in the sorted default view, or null when there is no view or no items.
    /// </summary>
    public override void SelectDefault() {
        SelectedItem = _collectionView?.OfType<CadHazardViewModel>().FirstOrDefault();
    }

    /// <summary>
    /// The id is ignored; every request selects the default item.
    /// </summary>
    public override void SelectItemById(string id) {
        SelectDefault();
    }

    /// <summary>
    /// Nulling the fields turns a second call, such as OnCadIncidentDestroyed followed by Destroy,
    /// into a no-op.
    /// </summary>
    private void DestroyCollections() {
        _collectionView?.Destroy();
        _collectionView = null;

        _groupedItems?.Destroy();
        _groupedItems = null;
    }

    public override void Destroy() {
        base.Destroy();

        DestroyCollections();
    }
}
