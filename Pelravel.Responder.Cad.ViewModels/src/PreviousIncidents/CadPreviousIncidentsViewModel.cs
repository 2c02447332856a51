/*
 * Lists the previous incidents at the current incident's location as one tab of the incident view.
 * Each ICadIncidentPreviousIncident is wrapped in a CadPreviousIncidentViewModel by a wrapper
 * collection. UpdateAll refills that collection from the incident's PreviousIncidents values. A
 * live-sorted, live-grouped collection view orders the list, with direct hits first and then
 * newest first. The list is refilled when the incident is initialized, when it changes, and
 * whenever its PreviousIncidents collection raises CollectionChanged; that last refill is
 * marshalled to the UI thread. OpenPreviousIncidentCommand shows the chosen item in the
 * previous-incident dialog.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Cad.ViewModels.PreviousIncidents;

public class CadPreviousIncidentsViewModel : CadIncidentItemsBaseChild<CadPreviousIncidentViewModel>
{

    private readonly ObservableModelWrapperCollection<ICadIncidentPreviousIncident, CadPreviousIncidentViewModel> _prevIncidents;
    private readonly ICollectionView _collectionView;

    private ActionCommand _openPreviousIncidentCommand;

    public CadPreviousIncidentsViewModel(ILogger<CadPreviousIncidentsViewModel> logger, IUiContext uiContext) : base(
        logger, uiContext, Resources.Cad_LocationHistory)
    {
        // EntityId is the key for each model, and CreateViewModel builds the wrapper for a model
        // the collection does not yet hold.
        _prevIncidents = new ObservableModelWrapperCollection<ICadIncidentPreviousIncident, CadPreviousIncidentViewModel>(
            x => x.EntityId, CreateViewModel);

        _collectionView = Context.CollectionViewManager.GetDefaultView(_prevIncidents);
        // Live sorting and grouping reorder an item when its IsDirectHit or CreatedDateTime
        // changes, without rebuilding the view. The property names are strings, so they must match
        // CadPreviousIncidentViewModel's property names exactly.
        _collectionView.IsLiveSorting = true;
        _collectionView.IsLiveGrouping = true;
        // Descending on a bool puts true first, so a direct hit from last year sorts above a
        // non-direct incident from today.
        _collectionView.SortDescriptions.Add(new SortDescription("IsDirectHit", SortDirection.Descending));
        _collectionView.SortDescriptions.Add(new SortDescription("CreatedDateTime", SortDirection.Descending));
        _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("IsDirectHit"));
    }

    public override string Icon => "IconHistory";
    public override ObservableCollection<CadPreviousIncidentViewModel> ObservableItems => _prevIncidents;
    public override string NoContentText => Resources.Cad_NoLocationHistory;
    public override bool HasCount => true;
    public override int Count => _prevIncidents.Count;

    public ActionCommand OpenPreviousIncidentCommand =>
        _openPreviousIncidentCommand ??= new ActionCommand(OpenPreviousIncident);

    private void OpenPreviousIncident(object obj)
    {
        // Any command parameter that is not a previous-incident view model is ignored.
        if (obj is CadPreviousIncidentViewModel viewModel)
        {
            Context.ShowPreviousIncidentDialog(viewModel);
        }
    }

    protected override void OnCadIncidentInitialized(ICadIncident model)
    {
        // The list is filled first and the handler hooked second, so later changes reach the list
        // through the handler.
        _prevIncidents.UpdateAll(model.PreviousIncidents.Values);
        model.PreviousIncidents.CollectionChanged += PreviousIncidentsOnCollectionChanged;

        base.OnCadIncidentInitialized(model);
        // Runs after the items are filled, so the default selection can find an item.
        SelectDefaultIfNull();
    }

    protected override void OnCadIncidentChanged(ICadIncident cadIncident)
    {
        _prevIncidents.UpdateAll(cadIncident.PreviousIncidents.Values);

        base.OnCadIncidentChanged(cadIncident);
        SelectDefaultIfNull();
    }
        
    private void PreviousIncidentsOnCollectionChanged(ICadIncident source, ISubModelsChangedArgs<string, ICadIncidentPreviousIncident> args)
    {
        // CollectionChanged may arrive off the UI thread. The refill reads _incident at dispatch
        // time and reloads all values instead of applying the change args.
        DispatchOnUi(() =>
        {
            this._prevIncidents.UpdateAll(this._incident.PreviousIncidents.Values);
            UpdateState();
        });
    }

    public override DisplayType? ForcedDisplayType => DisplayType.Maximized;

    public override void SelectItemById(string id)
    {
        // Falls back to the first item when the id is not found; gives null when the list is
        // empty.
        SelectedItem = ObservableItems.FirstOrDefault(x => x.Id == id) ?? ObservableItems.FirstOrDefault();
    }

    private CadPreviousIncidentViewModel CreateViewModel(ICadIncidentPreviousIncident model)
    {
        return Context.ParameterizedViewModelFactory.CreateViewModel<CadPreviousIncidentViewModel, ICadIncidentPreviousIncident>(model);
    }

    protected override void OnCadIncidentDestroyed()
    {
        base.OnCadIncidentDestroyed();
        // _incident may never have been set if the tab is torn down before initialization, hence
        // the null checks.
        if (_incident?.PreviousIncidents != null)
        {
            _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        if (_incident?.PreviousIncidents != null)
        {
            _incident.PreviousIncidents.CollectionChanged -= PreviousIncidentsOnCollectionChanged;
        }

        // The view is destroyed after base.Destroy and after the handler is removed.
        _collectionView.Destroy();
    }
}
