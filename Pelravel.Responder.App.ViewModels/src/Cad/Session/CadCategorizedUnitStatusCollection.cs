/*
 * Builds a view over the categorized unit statuses from the coded value source, once, at
 * construction. Only valid entries are kept. The view groups them by category, orders the groups
 * by GroupIndex and the items by status name, and filters them on UnitStatusSearchText. Changing
 * the text refreshes the view and raises IsSearching, and Destroy releases the view.
 */
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Session
{
    public class CadCategorizedUnitStatusCollection : BaseViewModel, IDestructible
    {
        private readonly ICollectionViewManager _collectionViewManager;
        private readonly ICadCodedValueSource _codedValueSource;
        private ICollectionView _categorizedUnitStatusesView;
        private string _unitStatusSearchText;
        private List<CadCategorizedUnitStatusViewModel> _categorizedUnitStatuses;

        public CadCategorizedUnitStatusCollection(ICollectionViewManager collectionViewManager, ICadCodedValueSource codedValueSource)
        {
            _collectionViewManager = collectionViewManager;
            _codedValueSource = codedValueSource;
            // Starts as an empty string so the filter lets every status through until text is
            // typed.
            _unitStatusSearchText = string.Empty;
            InitialiseCategorizedUnitStatuses();
        }

        public string UnitStatusSearchText
        {
            get => _unitStatusSearchText;
            set
            {
                if (SetProperty(ref _unitStatusSearchText, value))
                {
                    OnUnitStatusSearchTextChanged();
                }
            }
        }

        /// <summary>
        /// True when the search text is not null, empty or whitespace, which is exactly when
        /// FilterUnitStatus does not let every item through.
        /// </summary>
        public bool IsSearching => !string.IsNullOrWhiteSpace(UnitStatusSearchText);

        public IEnumerable CollectionView => _categorizedUnitStatusesView;

        public List<CadCategorizedUnitStatusViewModel> CategorizedUnitStatuses
        {
            get => _categorizedUnitStatuses;
            private set => SetProperty(ref _categorizedUnitStatuses, value);
        }

        private void InitialiseCategorizedUnitStatuses()
        {
            IEnumerable<ICategorizedUnitStatus> categorizedUnitStatuses = _codedValueSource.GetCategorizedUnitStatuses();
            if (categorizedUnitStatuses != null)
            {
                // Invalid entries are dropped. A null source gives an empty list, so the view is
                // always built over a list.
                CategorizedUnitStatuses = categorizedUnitStatuses.Where(x => x.IsValid)
                    .Select(x => new CadCategorizedUnitStatusViewModel(x))
                    .ToList();
            }
            else
            {
                CategorizedUnitStatuses = new List<CadCategorizedUnitStatusViewModel>();
            }

            InitialiseCollectionView(CategorizedUnitStatuses);
        }

        private void InitialiseCollectionView(List<CadCategorizedUnitStatusViewModel> categorizedUnitStatuses)
        {
            // Any earlier view is destroyed before the new one replaces it.
            _categorizedUnitStatusesView?.Destroy();
            _categorizedUnitStatusesView = _collectionViewManager.GetDefaultView(categorizedUnitStatuses);
            if (_categorizedUnitStatusesView != null)
            {
                // These strings must match property names on CadCategorizedUnitStatusViewModel;
                // renaming a property there breaks grouping or sorting without a compile error.
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("UnitStatusCategory");
                // GroupIndex is sorted first, so groups follow category order. For example,
                // GroupIndex 0 comes before 1, and statuses are ordered by UnitStatus within each
                // group.
                SortDescription groupSort = new SortDescription("GroupIndex");
                SortDescription nameSort = new SortDescription("UnitStatus");
                _categorizedUnitStatusesView.GroupDescriptions.Add(groupDescription);
                _categorizedUnitStatusesView.SortDescriptions.Add(groupSort);
                _categorizedUnitStatusesView.SortDescriptions.Add(nameSort);
                // The cast assumes the view holds only CadCategorizedUnitStatusViewModel items,
                // which is true of the list passed in.
                _categorizedUnitStatusesView.Filter = (o) => FilterUnitStatus((CadCategorizedUnitStatusViewModel)o);
            }
        }

        private void OnUnitStatusSearchTextChanged()
        {
            // Refresh reruns the filter, which reads the current field value, so no filter state
            // needs rebuilding.
            _categorizedUnitStatusesView?.Refresh();
            RaisePropertyChanged(nameof(IsSearching));
        }

        private bool FilterUnitStatus(CadCategorizedUnitStatusViewModel unitStatus)
        {
            // For example, text "av" keeps a status whose display name or code contains "av" in
            // any case, and blank text keeps all.
            return string.IsNullOrWhiteSpace(_unitStatusSearchText) || unitStatus.ContainsText(_unitStatusSearchText);
        }

        public void Destroy()
        {
            _categorizedUnitStatusesView?.Destroy();
        }
    }
}
