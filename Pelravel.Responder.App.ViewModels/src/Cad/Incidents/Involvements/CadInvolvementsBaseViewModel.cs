/*
 * Shows the involvements of one incident as a sorted, live list of wrapper view models and keeps a
 * sensible selection. A subclass hooks the incident's own collection; each change event removes
 * keys and adds models, while a full incident change resyncs everything through UpdateAll.
 * Removals seen by the list view record the removed position, so the default selection can move to
 * the item that slides into that slot. The add menu item is built lazily, only while edit
 * permission holds, and is cached until the incident is destroyed.
 */
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.Util.Collections;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using System;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.Configuration.Services;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Involvements;

public abstract class CadInvolvementsBaseViewModel<TViewModel, TModel> 
    : CadIncidentItemsBaseChild<TViewModel> where TViewModel : CadInvolvementBaseViewModel<TModel>, IModelWrapper<TModel> where TModel : ICadIncidentInvolvedShared
{
    /// <summary>
    /// Keyed by the id extractor passed in; CreateInvolvement wraps each new model in its view
    /// model.
    /// </summary>
    private readonly ObservableModelWrapperCollection<TModel, TViewModel> _involvements;
    private EditIncidentMenuItem? _addMenuItem;
    /// <summary>
    /// Position in the sorted view of the last removal, used once by OnSelectDefault to pick the
    /// item that replaced it.
    /// </summary>
    private int? _removedIndex;

    protected const string AddIcon = "IconAdd";
    protected readonly ICollectionView CollectionView;
    private readonly IListCollectionView? _listCollectionView;

    /// <summary>
    /// Null once populated lets the layout choose freely; any other state pins the list-only display
    /// type.
    /// </summary>
    public override DisplayType? ForcedDisplayType => State == ChildState.Populated ? null : DisplayType.Master;

    public ICadFormFactory EditingService { get; }

    public override bool HasCount => true;

    public override int Count => ObservableItems.Count;

    public override ObservableCollection<TViewModel> ObservableItems => _involvements;

    public override IEnumerable<MenuItemViewModel> Commands
    {
        get
        {
            if (Permissions.CanEdit)
            {
                // Created on first read and then reused, so every read of Commands returns the
                // same item instance.
                yield return _addMenuItem ?? (_addMenuItem = CreateAddMenuItem());
            }
        }
    }

    protected abstract EditIncidentMenuItem CreateAddMenuItem();

    protected CadInvolvementsBaseViewModel(ILogger<CadInvolvementsBaseViewModel<TViewModel, TModel>> logger, IUiContext context, ICadFormFactory editingService,
        Func<TModel, string?> idExtractor, string title)
        : base(logger, context, title)
    {
        EditingService = editingService;
        _involvements = new ObservableModelWrapperCollection<TModel, TViewModel>(idExtractor, CreateInvolvement);
        CollectionView = context.CollectionViewManager.GetDefaultView(_involvements);
        // Keeps the sort descriptions added by subclasses applied as items change.
        CollectionView.IsLiveSorting = true;
        if (CollectionView is IListCollectionView listCollectionView)
        {
            _listCollectionView = listCollectionView;
            _listCollectionView.CollectionChanged += OnCollectionChanged;
        }
    }

    protected override void OnSelectedItemChanged(TViewModel? oldItem, TViewModel? newItem)
    {
        base.OnSelectedItemChanged(oldItem, newItem);
        // Lets the add command re-evaluate whether it can run whenever the selection moves.
        _addMenuItem?.Command?.RaiseCanExecuteChanged();
    }

    protected override void OnCadIncidentInitialized(ICadIncident incident)
    {
        base.OnCadIncidentInitialized(incident);
        InitialiseInvolvements(incident);
    }

    protected override void OnCadIncidentChanged(ICadIncident incident)
    {
        // The list and loading state are refreshed before Commands and the base class are
        // notified, so they see the current contents.
        UpdateInvolvements(incident);
        UpdateIsLoading(incident);
        RaisePropertyChanged(nameof(Commands));
        base.OnCadIncidentChanged(incident);
    }

    protected override void OnCadIncidentDestroyed()
    {
        // Unhooks the incident's collection first, so no change event arrives while the list is
        // being torn down.
        DestroyInvolvements(_incident!);
        _involvements.ForEach(x => x.Destroy());
        _involvements.Clear();
        _addMenuItem?.Destroy();
        // Dropping the cache makes the next incident build a new item bound to its own
        // transaction.
        _addMenuItem = null;
    }

    protected void InvolvementsChanged(ICadIncident source, ISubModelsChangedArgs<string, TModel> args)
    {
        // Handling is moved onto the UI via DispatchOnUi, so the collection and selection are only
        // changed there.
        DispatchOnUi(() => InvolvementsChanged(args));
    }

    protected abstract void InitialiseInvolvements(ICadIncident incident);

    protected abstract void UpdateInvolvements(ICadIncident incident);

    protected abstract void DestroyInvolvements(ICadIncident incident);

    protected abstract TViewModel CreateInvolvement(TModel model);

    private void InvolvementsChanged(ISubModelsChangedArgs<string, TModel> args)
    {
        // Removals run before additions, so a key that is removed and re-added in one event ends
        // up present with a fresh view model.
        args.RemovedKeys.ForEach(RemoveInvolvement);
        args.AddedValues.ForEach(AddInvolvement);
        SelectDefaultIfNull();
    }

    private void AddInvolvement(TModel model)
    {
        _involvements.Add(model);
    }

    private void RemoveInvolvement(string key)
    {
        TViewModel? vm = _involvements.Remove(key);
        // A removed item that was selected is deselected, leaving the default selection to pick a
        // neighbour.
        if (Equals(SelectedItem, vm))
        {
            SelectedItem = null;
        }
        // Remove yields null when the key is not present, hence the conditional destroy.
        vm?.Destroy();
    }

    protected void UpdateAll(IEnumerable<TModel> involvements)
    {
        _involvements.UpdateAll(involvements);
        SelectDefaultIfNull();
    }
    
    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            // The index is taken from the sorted view, not from the underlying collection.
            _removedIndex = e.OldStartingIndex;
        }
    }

    public override void OnSelectDefault()
    {
        // Example: removing index 2 of five items leaves four, and 4 > 2, so the item now at index
        // 2 (formerly index 3) is selected.
        if (_removedIndex != null && _listCollectionView != null && _listCollectionView.Count > _removedIndex.Value)
        {
            SelectedItem = _listCollectionView.GetItemAt(_removedIndex.Value) as BaseViewModel;
            _removedIndex = null;
        }
        else if (_listCollectionView is { IsEmpty: false })
        {
            // Otherwise the first item in sort order is selected; an empty view leaves the
            // selection unchanged.
            SelectedItem = _listCollectionView.GetItemAt(0) as BaseViewModel;
            _removedIndex = null;
        }
    }

    public override void SelectItemById(string id)
    {
        // Falls back to the first item when no key matches, and to null when the list is empty.
        SelectedItem = ObservableItems.FirstOrDefault(x => x.Model?.Key == id) ?? ObservableItems.FirstOrDefault();
    }

    protected override void UpdateState()
    {
        base.UpdateState();
        RaisePropertyChanged(nameof(ForcedDisplayType));
    }

    protected override void OnPermissionsStateChanged()
    {
        RaisePropertyChanged(nameof(Commands));
    }
    
    public override void Destroy()
    {
        base.Destroy();
        if (_listCollectionView != null)
        {
            // Detaching the handler before the view is destroyed stops it from recording removals
            // on a disposed view model.
            _listCollectionView.CollectionChanged -= OnCollectionChanged;
        }
        CollectionView?.Destroy();
    }
}
