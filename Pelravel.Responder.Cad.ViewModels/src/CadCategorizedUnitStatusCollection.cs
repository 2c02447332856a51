/*
 * Loads categorized unit statuses from the coded value source once, at construction. It wraps each
 * valid status in a view model and exposes them through a collection view. The view groups by
 * category, sorts by group index and then by status text, and filters by the search text. Changing
 * the search text refreshes the view so the filter runs again, and Destroy releases the view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadCategorizedUnitStatusCollection : ViewModelBase, IDestructible
    {
        #region Ctor

        private readonly ICollectionViewManager _collectionViewManager;
        private readonly ICadCodedValueSource _codedValueSource;
        private ICollectionView _categorizedUnitStatusesView;
        /// <summary>
        /// Starts as an empty string, so the filter lets every status through until text is
        /// entered.
        /// </summary>
        private string _unitStatusSearchText;
        private List<CadCategorizedUnitStatusViewModel> _categorizedUnitStatuses;

        public CadCategorizedUnitStatusCollection(ICollectionViewManager collectionViewManager, ICadCodedValueSource codedValueSource)
        {
            _collectionViewManager = collectionViewManager;
            _codedValueSource = codedValueSource;
            _unitStatusSearchText = string.Empty;

            InitialiseCategorizedUnitStatuses();
        }

        #endregion // Ctor

        #region Bindable Properties

        public string UnitStatusSearchText
        {
            get => _unitStatusSearchText;
            set
            {
                // The view is refreshed only when SetProperty reports a changed value, so setting
                // the same text again does not filter again.
                if (SetProperty(ref _unitStatusSearchText, value))
                {
                    OnUnitStatusSearchTextChanged();
                }
            }
        }

        public bool IsSearching => !string.IsNullOrWhiteSpace(UnitStatusSearchText);

        public IEnumerable CollectionView => _categorizedUnitStatusesView;

        #endregion // Bindable Properties

        #region Private Members

        /// <summary>
        /// Built once from the constructor and never rebuilt, and the collection view wraps this
        /// same list instance.
        /// </summary>
        public List<CadCategorizedUnitStatusViewModel> CategorizedUnitStatuses
        {
            get => _categorizedUnitStatuses;
            private set => SetProperty(ref _categorizedUnitStatuses, value);
        }

        private void InitialiseCategorizedUnitStatuses()
        {
            var categorizedUnitStatuses = _codedValueSource.GetCategorizedUnitStatuses();
            // A null result from the source gives an empty list, so the view is still created and
            // bindings get an empty collection rather than null.
            if (categorizedUnitStatuses != null)
            {
                // Items whose IsValid is false are dropped before they are wrapped.
                CategorizedUnitStatuses = categorizedUnitStatuses
                    .Where(x => x.IsValid)
                    .Select(x => new CadCategorizedUnitStatusViewModel(x))
                    .ToList();
            }
            else
            {
                CategorizedUnitStatuses = new List<CadCategorizedUnitStatusViewModel>();
            }

            InitialiseCollectionView(CategorizedUnitStatuses);
        }

        /// <summary>
        /// Destroys any earlier view before asking the manager for a default view over the list,
        /// then adds grouping, sorting and filtering to it. If the manager returns null,
        /// CollectionView stays null and the setup is skipped.
        /// </summary>
        private void InitialiseCollectionView(List<CadCategorizedUnitStatusViewModel> categorizedUnitStatuses)
        {
            (_categorizedUnitStatusesView as IDestructible)?.Destroy();
            _categorizedUnitStatusesView = _collectionViewManager.GetDefaultView(categorizedUnitStatuses);

            if (_categorizedUnitStatusesView != null)
            {
                var unitStatusPropertyGroupDescription = new PropertyGroupDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatusCategory));
                var unitStatusSortDescription = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.GroupIndex), SortDirection.Ascending);
                var unitStatusPropertySortDescription = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatus), SortDirection.Ascending);

                // Groups are headed by the UnitStatusCategory text and ordered by GroupIndex, and
                // statuses are ordered by UnitStatus text inside each group. For example, every
                // status with GroupIndex 1 comes before any with GroupIndex 2, and within a group
                // "Available" sorts before "En Route".
                _categorizedUnitStatusesView.GroupDescriptions.Add(unitStatusPropertyGroupDescription);
                _categorizedUnitStatusesView.SortDescriptions.Add(unitStatusSortDescription);
                _categorizedUnitStatusesView.SortDescriptions.Add(unitStatusPropertySortDescription);

                // The cast relies on the view holding only CadCategorizedUnitStatusViewModel
                // items, which is true because it wraps CategorizedUnitStatuses.
                _categorizedUnitStatusesView.Filter = o => FilterUnitStatus((CadCategorizedUnitStatusViewModel)o);
            }
        }

        private void OnUnitStatusSearchTextChanged()
        {
            // Refresh runs the filter again for every item against the new text.
            _categorizedUnitStatusesView?.Refresh();

            RaisePropertyChanged(nameof(IsSearching));
        }

        private bool FilterUnitStatus(CadCategorizedUnitStatusViewModel unitStatus)
        {
            // Null, empty or whitespace-only text lets every item through. Otherwise an item is
            // kept when its display text or its code contains the text.
            return string.IsNullOrWhiteSpace(_unitStatusSearchText) || unitStatus.ContainsText(_unitStatusSearchText);
        }

        #endregion // Private Members

        #region IDestructible

        /// <summary>
        /// Releases only the collection view and leaves the list and its items as they are.
        /// </summary>
        public void Destroy()
        {
            (_categorizedUnitStatusesView as IDestructible)?.Destroy();
        }

        #endregion // IDestructible
    }
}
