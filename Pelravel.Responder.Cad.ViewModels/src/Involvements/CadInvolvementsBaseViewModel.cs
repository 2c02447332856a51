/*
 * Base for an incident's list of involvement view models, each wrapping one model keyed by the id
 * extractor. Subclasses hook the incident's events in InitialiseInvolvements and
 * UpdateInvolvements, then forward changes to InvolvementsChanged or UpdateAll. Change batches are
 * dispatched to the UI thread and applied to the wrapper collection there. A live-sorted
 * collection view sits over that collection and remembers the index of its last removed item, so
 * SelectDefault can select the item that moved into that position. The add menu item is offered
 * only for editable incidents that are not marked as previous.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public abstract class CadInvolvementsBaseViewModel<TViewModel, TModel> : CadIncidentItemsBaseChild<TViewModel>
  where TModel : ICadIncidentInvolvedShared
  where TViewModel : CadInvolvementBaseViewModel<TModel>, IModelWrapper<TModel>
{
  protected const string AddIcon = "IconAdd";

  private readonly ObservableModelWrapperCollection<TModel, TViewModel> _involvements;
  private readonly IListCollectionView _listCollectionView;
  protected readonly ICollectionView CollectionView;
  private EditIncidentMenuItem _addMenuItem;
  /// <summary>
  /// OnCollectionChanged sets this on each Remove, and the next SelectDefault clears it, so each
  /// value is used at most once.
  /// </summary>
  private int? _removedIndex;
  private bool _isPreviousIncident;

  protected CadInvolvementsBaseViewModel(ILogger logger, IUiContext context, ICadFormFactory editingService,
    Func<TModel, string> idExtractor, string title) : base(logger, context, title)
  {
    EditingService = editingService;
    _involvements = new ObservableModelWrapperCollection<TModel, TViewModel>(idExtractor, CreateInvolvement);
    CollectionView = context.CollectionViewManager.GetDefaultView(_involvements);
    CollectionView.IsLiveSorting = true;
    // Removal tracking works only when the view is a list view. Otherwise _removedIndex stays null
    // and SelectDefault always falls back to the base.
    if (CollectionView is IListCollectionView listCollectionView)
    {
      _listCollectionView = listCollectionView;
      _listCollectionView.CollectionChanged += OnCollectionChanged;
    }
  }

  public ICadFormFactory EditingService { get; }

  public override bool HasCount => true;

  public override int Count => ObservableItems.Count;

  public override ObservableCollection<TViewModel> ObservableItems => _involvements;

  public override IEnumerable<MenuItemViewModel> Commands
  {
    get
    {
      if (_incident.CanEdit && !IsPreviousIncident)
      {
        // The menu item is created on first use and cached. OnCadIncidentDestroyed clears the
        // cache, so a later read builds a new one.
        yield return _addMenuItem ?? (_addMenuItem = CreateAddMenuItem());
      }
    }
  }

  protected abstract EditIncidentMenuItem CreateAddMenuItem();

  protected override void OnSelectedItemChanged(TViewModel oldItem, TViewModel newItem)
  {
    _addMenuItem?.Command?.RaiseCanExecuteChanged();
  }

  protected override void OnCadIncidentInitialized(ICadIncident incident)
  {
    base.OnCadIncidentInitialized(incident);
    InitialiseInvolvements(incident);
  }

  protected override void OnCadIncidentChanged(ICadIncident incident)
  {
    UpdateInvolvements(incident);
    UpdateIsLoading(incident);
    // Commands depends on CanEdit, so bound menus are told to re-read it after each incident
    // change.
    RaisePropertyChanged(nameof(Commands));
    base.OnCadIncidentChanged(incident);
  }

  protected override void OnCadIncidentDestroyed()
  {
    // Subclass handlers are detached before the wrappers are destroyed and the collection is
    // cleared.
    DestroyInvolvements(_incident);
    _involvements.ForEach(x => x.Destroy());
    _involvements.Clear();
    _addMenuItem?.Destroy();
    _addMenuItem = null;
  }

  protected abstract void InitialiseInvolvements(ICadIncident incident);

  protected abstract void UpdateInvolvements(ICadIncident incident);

  protected abstract void DestroyInvolvements(ICadIncident incident);

  protected void InvolvementsChanged(ICadIncident source, ISubModelsChangedArgs<string, TModel> args)
  {
    DispatchOnUi(() => InvolvementsChanged(args));
  }

  private void InvolvementsChanged(ISubModelsChangedArgs<string, TModel> args)
  {
    // Within one batch, removals are applied before additions.
    args.RemovedKeys.ForEach(RemoveInvolvement);
    args.AddedValues.ForEach(AddInvolvement);
    SelectDefaultIfNull();
  }

  public bool IsPreviousIncident
  {
    get => _isPreviousIncident;
    set => SetProperty(ref _isPreviousIncident, value);
  }

  private void AddInvolvement(TModel model)
  {
    _involvements.Add(model);
  }

  private void RemoveInvolvement(string key)
  {
    var involvement = _involvements.Remove(key);
    // A selected wrapper is deselected before it is destroyed, so SelectedItem is not left on a
    // destroyed wrapper. A key with no wrapper gives null and is ignored.
    if (SelectedItem == involvement)
    {
      SelectedItem = null;
    }

    involvement?.Destroy();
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
      // This handler is attached to the view, so OldStartingIndex is a position in the sorted
      // view, not in the underlying collection.
      _removedIndex = e.OldStartingIndex;
    }
  }

  public override void SelectDefault()
  {
    // For example, with five items, removing the one at index 2 stores 2. Four remain and 4 > 2,
    // so the item now at index 2, formerly the next one, is selected. Removing the last item
    // stores 4, and 4 > 4 fails, so the base default is used.
    if (_removedIndex != null && _listCollectionView != null && _listCollectionView.Count > _removedIndex.Value)
    {
      SelectedItem = _listCollectionView.GetItemAt(_removedIndex.Value) as ViewModelBase;
      _removedIndex = null;
    }
    else
    {
      base.SelectDefault();
      _removedIndex = null;
    }
  }

  protected abstract TViewModel CreateInvolvement(TModel model);

  public override void SelectItemById(string id)
  {
    // The first item is used when no model key matches, and null when the list is empty.
    SelectedItem = ObservableItems.FirstOrDefault(x => x.Model?.Key == id) ?? ObservableItems.FirstOrDefault();
  }

  public override void Destroy()
  {
    base.Destroy();

    if (_listCollectionView != null)
    {
      _listCollectionView.CollectionChanged -= OnCollectionChanged;
    }

    CollectionView?.Destroy();
  }
}
