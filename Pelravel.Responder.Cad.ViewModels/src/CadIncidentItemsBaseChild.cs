/*
 * Generic item-list base that holds a collection of TViewModel and a typed selection. Setting
 * SelectedItem keeps only values of type TViewModel. OnSelectedItemChanged runs only when
 * SetProperty reports a change, and SelectDefault picks the first item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Cad.ViewModels
{
    public abstract class CadIncidentItemsBaseChild<TViewModel> : CadIncidentItemsBaseChild
        where TViewModel : ViewModelBase
    {
        private TViewModel _selected;
        private ObservableCollection<TViewModel> _items;

        protected CadIncidentItemsBaseChild(ILogger logger, IUiContext context, string title)
                : base(logger, context, title)
        {
            _items = new ObservableCollection<TViewModel>();
        }

        /// <summary>
        /// Typed view of the current selection, or null when nothing is selected.
        /// </summary>
        protected TViewModel Selected => SelectedItem as TViewModel;

        public virtual ObservableCollection<TViewModel> ObservableItems
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public override ViewModelBase SelectedItem
        {
            get { return _selected; }
            set
            {
                var old = _selected;
                // Because of the as-cast, a value of another type is stored as null. The hook then
                // receives the previous item and the new one.
                if (SetProperty(ref _selected, value as TViewModel))
                {
                    OnSelectedItemChanged(old, _selected);
                }
            }
        }

        protected void SelectDefaultIfNull()
        {
            if (SelectedItem == null)
            {
                SelectDefault();
            }
        }

        public override void SelectDefault()
        {
            // When the list is empty, FirstOrDefault returns null and the selection is cleared.
            SelectedItem = ObservableItems.FirstOrDefault();
        }

        /// <summary>
        /// The default is a no-op for derived classes to override.
        /// </summary>
        protected virtual void OnSelectedItemChanged(TViewModel oldItem, TViewModel newItem)
        {
        }
    }
}
