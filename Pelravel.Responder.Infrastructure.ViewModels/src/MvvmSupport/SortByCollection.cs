/*
 * Holds a fixed list of sort options and tracks which one is selected: each option's
 * IsSelectedChanged event sets SelectedItem, which raises SelectedItemChanged. At construction the
 * last option already marked selected wins, and if none is marked, the first option becomes
 * selected. When a collection view is given, the selected option's sort description replaces the
 * view's sorting at construction and on every selection change. Destroy unhooks the options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public class SortByCollection : ViewModelBase, IDestructible
    {
        public event EventHandler SelectedItemChanged;

        private SortByViewModel _selectedItem;
        private readonly ICollectionView _collectionView;

        public SortByCollection(params SortByViewModel[] viewModels)
        {
            // Each instance gets a new GUID string.
            Id = Guid.NewGuid().ToString();

            Items = viewModels.ToList();
            // Options are hooked before the default selection below, so setting IsSelected on the
            // first option reaches SelectedItem through OnSelectedChanged.
            Items.ForEach(HookItem);

            if (SelectedItem == null && Items.Any())
            {
                // With no options, the collection starts with no selection.
                Items.First().IsSelected = true;
            }
        }

        /// <summary>
        /// Keeps the collection view sorted by the selected item, from construction on.
        /// </summary>
        public SortByCollection(ICollectionView collectionView, params SortByViewModel[] viewModels) : this(viewModels)
        {
            _collectionView = collectionView;
            // The chained constructor made the selection before the view was stored, so the
            // initial sort is applied here; the handler covers later changes.
            ApplySort();
            SelectedItemChanged += (_, _) => ApplySort();
        }

        private void ApplySort()
        {
            // Clearing first means the view sorts by the selected option alone, and a null
            // selection leaves it with no sort descriptions.
            _collectionView.SortDescriptions.Clear();
            if (SelectedItem != null)
            {
                _collectionView.SortDescriptions.Add(SelectedItem.ToSortDescription());
            }
        }

        public string Id { get; }

        public IReadOnlyList<SortByViewModel> Items { get; }

        public SortByViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetProperty(ref _selectedItem, value))
                {
                    SelectedItemChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void HookItem(SortByViewModel viewModel)
        {
            if (viewModel.IsSelected)
            {
                SelectedItem = viewModel;
            }
            viewModel.IsSelectedChanged += OnSelectedChanged;
        }

        private void UnhookItem(SortByViewModel viewModel)
        {
            viewModel.IsSelectedChanged -= OnSelectedChanged;
        }

        private void OnSelectedChanged(object sender, SortByViewModel sortByViewModel)
        {
            // Fires only for selections, because SortByViewModel raises IsSelectedChanged only
            // when set to true.
            SelectedItem = sortByViewModel;
        }

        public void Destroy()
        {
            // Unsubscribes each option, so this collection no longer reacts to their selection
            // changes.
            Items.ForEach(UnhookItem);
        }
    }
}
