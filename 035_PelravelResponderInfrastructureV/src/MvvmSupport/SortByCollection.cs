using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport
{
    public class SortByCollection : ViewModelBase, IDestructible
    {
        public event EventHandler SelectedItemChanged;

        private SortByViewModel _selectedItem;

        public SortByCollection(params SortByViewModel[] viewModels)
        {
            Id = Guid.NewGuid().ToString();

            Items = viewModels.ToList();
            Items.ForEach(HookItem);

            if (SelectedItem == null && Items.Any())
            {
                Items.First().IsSelected = true;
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
            SelectedItem = sortByViewModel;
        }

        public void Destroy()
        {
            Items.ForEach(UnhookItem);
        }
    }
}
