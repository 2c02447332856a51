/*
 * Keeps a keyed, observable list of selectable entity and workflow items that a view shows grouped
 * and sorted. It also turns the current selection back into entity data or workflow data. Adding
 * an item subscribes to its selection events and records its group. Removing an item unsubscribes,
 * destroys it and drops its group once that group has no children left. Selection events from
 * items, from tracked groups, and every insert, remove or clear are all raised again as this
 * collection's single SelectionChanged event. Callers should call Destroy when finished, so that
 * all items are torn down and all groups unhooked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection
{
    /// <summary>
    /// Items are keyed by their Id, so at most one item per Id is held, and TryGetValue and
    /// Remove(id) look items up by that Id.
    /// </summary>
    public class SelectableDataViewModelCollection : KeyedObservableCollection<SelectableDataViewModel>, IDestructible
    {
        /// <summary>
        /// Only groups that currently have at least one child are listed here, and each appears
        /// once. ClearSelection and SelectAll act on these groups alone, so an item with a null
        /// group is never reached by them.
        /// </summary>
        private readonly List<SelectableDataGroupViewModel>
            _groups; // Keep a track of the groups as we want to removed them if the become empty.

        /// <summary>
        /// Raised for item or group selection changes and also for every insert, remove and clear,
        /// so a listener that re-reads the selection stays current when items come or go. A
        /// listener can receive one event from an item and another from that item's group.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// The key selector passed to the base is what makes Id the lookup key used by TryGetValue
        /// in AddOrUpdateEntity.
        /// </summary>
        public SelectableDataViewModelCollection(IUiContext uiContext) : base(idExtractor: x => x.Id)
        {
            _groups = new List<SelectableDataGroupViewModel>();
            
            // The view is obtained once here and released in Destroy.
            CollectionView = uiContext.CollectionViewManager.GetDefaultView(this);
            CollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(SelectableDataViewModel.Group)));
            // Items are grouped by Group, ordered by GroupSortOrder, and then by Label. For
            // example, two items with the same group and the same sort order 1, labelled "B" and
            // "A", show as "A" then "B".
            CollectionView.SortDescriptions.Add(new SortDescription(nameof(SelectableDataViewModel.GroupSortOrder),
                SortDirection.Ascending));
            CollectionView.SortDescriptions.Add(new SortDescription(nameof(SelectableDataViewModel.Label),
                SortDirection.Ascending));
        }

        public ICollectionView CollectionView { get; }

        /// <summary>
        /// This builds a new list on every read. A null IsSelected counts as not selected, and
        /// selected items that are not IEntitySource are skipped.
        /// </summary>
        public IReadOnlyList<IEntityData> GetSelectedEntityData =>
            this.Where(x => x.IsSelected.GetValueOrDefault()).OfType<IEntitySource>().Select(x => x.GetEntityData())
                .ToList();

        /// <summary>
        /// Returns null when the group is null or when none of its selected children is a workflow
        /// source. The workflow comes from the first selected source only. Multi mode wraps every
        /// selected data object in a list, while Single and MultiGrouped give the first data object
        /// alone. For example, with two selected children, Multi yields a list of two objects and
        /// Single yields the first.
        /// </summary>
        public IWorkflowData GetWorkflowDataFromGroup(SelectableDataGroupViewModel group)
        {
            if (group == null)
            {
                return null;
            }

            List<IWorkflowDataSource> sources = group.Children.Where(x => x.IsSelected.GetValueOrDefault())
                .OfType<IWorkflowDataSource>().ToList();

            if (sources.Count == 0)
            {
                return null;
            }

            var workflow = sources.First().GetWorkflow();

            object data;

            if (group.SelectionMode == EntitySelectionGroupMode.Multi)
            {
                data = sources.Select(x => x.GetData()).ToList();
            }
            else
            {
                data = sources.Select(x => x.GetData()).FirstOrDefault();
            }

            return new WorkflowData(workflow, data);
        }

        public void ClearSelection()
        {
            _groups.ForEach(x => x.ClearSelection());
        }

        public void SelectAll()
        {
            _groups.ForEach(x => x.SelectAll());
        }

        /// <summary>
        /// Reconciles one group's children against values, using the dictionary keys as Ids.
        /// Children of this group whose key is missing from values are removed. Each entry in
        /// values is then refreshed if its Id exists, or created and added if it does not. Items in
        /// other groups are not touched. For example, children {a, b} with values {b, c} ends with
        /// a removed, b refreshed and c created.
        /// </summary>
        public void UpdateEntities<T>(SelectableDataGroupViewModel group, Dictionary<string, T> values,
            Func<T, SelectableDataViewModel> creator)
        {
            // Remove entities that are no longer needed
            group.Children.Keys.Where(key => !values.ContainsKey(key)).ForEach(id => Remove(id)); 

            // Add or update entities
            values.ForEach(x=> AddOrUpdateEntity(x.Key, x.Value, creator));
        }

        /// <summary>
        /// An existing item that is not a SelectableDataViewModel&lt;T&gt; for this T is left as it
        /// is, without a refresh.
        /// </summary>
        private void AddOrUpdateEntity<T>(string id, T entity, Func<T, SelectableDataViewModel> creator)
        {
            if (TryGetValue(id, out var c))
            {
                if (c is SelectableDataViewModel<T> selectable)
                {
                    selectable.Refresh(entity);
                }
            }
            else
            {
                var item = creator(entity);
                Add(item);
            }
        }

        #region CollectionChanged

        /// <summary>
        /// The item is hooked and its group is recorded before the base insert, and listeners are
        /// told only after the item is in the list.
        /// </summary>
        protected override void InsertItem(int index, SelectableDataViewModel item)
        {
            InitialiseItem(item);
            base.InsertItem(index, item);
            
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The item is read before the base removal, because after removal the index no longer
        /// refers to it.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            DestroyItem(item);
            base.RemoveItem(index);

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every item is destroyed first, so event handlers are removed and emptied groups are
        /// dropped before the list is cleared.
        /// </summary>
        protected override void ClearItems()
        {
            Items.ForEach(DestroyItem);
            base.ClearItems();

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Re-raises the event with this collection as the sender, so listeners do not need to know
        /// which item or group changed.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private void InitialiseItem(SelectableDataViewModel item)
        {
            if (item != null)
            {
                item.SelectionChanged += OnSelectionChanged;
                UpdateGroup(item.Group);
            }
        }

        /// <summary>
        /// Destroy runs before UpdateGroup, so the group's child count is checked after the item is
        /// torn down. If the count is zero, the group is dropped and unhooked.
        /// </summary>
        private void DestroyItem(SelectableDataViewModel item)
        {
            if (item != null)
            {
                item.SelectionChanged -= OnSelectionChanged;
                item.Destroy();
                UpdateGroup(item.Group);
            }
        }

        /// <summary>
        /// Adds and hooks a group the first time it is seen with children, and removes and unhooks
        /// it once it has none. The Contains checks keep a group from being hooked twice. A null
        /// group is ignored.
        /// </summary>
        private void UpdateGroup(SelectableDataGroupViewModel group)
        {
            if (group != null)
            {
                if (group.Children.Count > 0)
                {
                    if (!_groups.Contains(group))
                    {
                        _groups.Add(group);
                        HookGroup(group);
                    }
                }
                else
                {
                    if (_groups.Contains(group))
                    {
                        _groups.Remove(group);
                        UnHookGroup(group);
                    }
                }
            }
        }

        private void HookGroup(SelectableDataGroupViewModel group)
        {
            group.SelectionChanged += OnSelectionChanged;
        }

        private void UnHookGroup(SelectableDataGroupViewModel group)
        {
            group.SelectionChanged -= OnSelectionChanged;
        }

        /// <summary>
        /// Clear destroys the items and unhooks groups that become empty. The ForEach then unhooks
        /// any groups still listed.
        /// </summary>
        public void Destroy()
        {
            Clear();
            CollectionView.Destroy();
            _groups.ForEach(UnHookGroup);
        }
    }

    /// <summary>
    /// Because T is itself an entity source, this wrapper can stand in as one, and
    /// GetSelectedEntityData can collect it. Both methods return null when Model is null.
    /// </summary>
    public class SelectableEntityDataViewModel<T> : SelectableDataViewModel<T>,IEntitySource
        where T : IEntitySource
    {
        public SelectableEntityDataViewModel(ILogger<SelectableEntityDataViewModel<T>> logger, IUiContext uiContext, string id,
            SelectableDataGroupViewModel @group,
            T model, Func<T, object> labelExtractor) : base(logger, uiContext, id, @group, model, labelExtractor)
        {
        }

        public IEntityData GetEntityData()
        {
            return Model?.GetEntityData();
        }

        public MasterEntity? GetMasterEntity()
        {
            return Model?.GetMasterEntity();
        }
    }

    /// <summary>
    /// Pairs a model object with the workflow binding it belongs to, which GetWorkflowDataFromGroup
    /// uses to build WorkflowData.
    /// </summary>
    public class SelectableWorkflowDataViewModel<T> : SelectableDataViewModel<T>,IWorkflowDataSource
    {
        private readonly WorkflowBindingItem _workflow;

        public SelectableWorkflowDataViewModel(ILogger<SelectableWorkflowDataViewModel<T>> logger, IUiContext uiContext, string id, SelectableDataGroupViewModel @group, WorkflowBindingItem workflow,
            T model, Func<T, string> labelExtractor) : base(logger, uiContext, id, @group, model, labelExtractor)
        {
            _workflow = workflow;
        }

        public WorkflowBindingItem GetWorkflow()
        {
            return _workflow;
        }

        public object GetData()
        {
            return Model;
        }
    }
}
