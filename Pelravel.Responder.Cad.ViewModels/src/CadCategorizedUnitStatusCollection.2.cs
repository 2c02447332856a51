/*
 * Loads unit statuses from the coded value source a single time, when the object is constructed,
 * and wraps every valid one in a view model. It exposes that list through a collection view that
 * groups items by category, sorts them by group index and then by status, and filters them against
 * the search text. Each change to the text refreshes the view, and Destroy releases it.
 */
using System.Collections;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.ViewModels.Codes;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadCategorizedUnitStatusCollection : ViewModelBase, IDestructible {

    private readonly ICollectionViewManager _collectionViewManager;
    private readonly ICadCodedValueSource _codedValueSource;
    /// <summary>
    /// Wraps the same list instance that CategorizedUnitStatuses holds.
    /// </summary>
    private ICollectionView _categorizedUnitStatusesView;
    /// <summary>
    /// Starts empty, so the filter lets every status through until text is entered.
    /// </summary>
    private string _unitStatusSearchText;
    private List<CadCategorizedUnitStatusViewModel> _categorizedUnitStatuses;

    public CadCategorizedUnitStatusCollection(
        ICollectionViewManager collectionViewManager,
        ICadCodedValueSource codedValueSource) {
        _collectionViewManager = collectionViewManager;
        _codedValueSource = codedValueSource;

        _unitStatusSearchText = string.Empty;

        InitialiseCategorizedUnitStatuses();
    }

    public string UnitStatusSearchText {
        get => _unitStatusSearchText;
        set {
            // The refresh runs only when SetProperty reports a change, so setting the same text
            // again does nothing.
            if (SetProperty(ref _unitStatusSearchText, value)) {
                OnUnitStatusSearchTextChanged();
            }
        }
    }

    /// <summary>
    /// Whitespace-only text counts as not searching, which matches the filter's rule.
    /// </summary>
    public bool IsSearching => !string.IsNullOrWhiteSpace(UnitStatusSearchText);

    public IEnumerable CollectionView => _categorizedUnitStatusesView;

    public List<CadCategorizedUnitStatusViewModel> CategorizedUnitStatuses {
        get => _categorizedUnitStatuses;
        private set => SetProperty(ref _categorizedUnitStatuses, value);
    }

    private void InitialiseCategorizedUnitStatuses() {
        var categorizedUnitStatuses = _codedValueSource.GetCategorizedUnitStatuses();

        // A null source result gives an empty list, so bindings receive an empty collection rather
        // than null.
        if (categorizedUnitStatuses != null) {
            CategorizedUnitStatuses = categorizedUnitStatuses
                .Where(x => x.IsValid)
                .Select(x => new CadCategorizedUnitStatusViewModel(x))
                .ToList();
        } else {
            CategorizedUnitStatuses = [];
        }

        InitialiseCollectionView(CategorizedUnitStatuses);
    }

    private void InitialiseCollectionView(List<CadCategorizedUnitStatusViewModel> categorizedUnitStatuses) {
        // Any earlier view is destroyed before it is replaced, although the constructor is the
        // only caller.
        _categorizedUnitStatusesView?.Destroy();
        _categorizedUnitStatusesView = _collectionViewManager.GetDefaultView(categorizedUnitStatuses);

        // If the manager returns null, grouping and filtering are skipped and CollectionView stays
        // null.
        if (_categorizedUnitStatusesView is not null) {
            var groupDescription = new PropertyGroupDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatusCategory));
            var groupIndexDescription = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.GroupIndex), SortDirection.Ascending);
            var unitStatusSortDescription = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatus), SortDirection.Ascending);

            _categorizedUnitStatusesView.GroupDescriptions.Add(groupDescription);
            // Statuses with GroupIndex 1 come before those with GroupIndex 2, and within a group
            // they are ordered by UnitStatus.
            _categorizedUnitStatusesView.SortDescriptions.Add(groupIndexDescription);
            _categorizedUnitStatusesView.SortDescriptions.Add(unitStatusSortDescription);

            // The cast holds because the view wraps only CadCategorizedUnitStatusViewModel items.
            _categorizedUnitStatusesView.Filter = o => FilterUnitStatus((CadCategorizedUnitStatusViewModel)o);
        }
    }

    private void OnUnitStatusSearchTextChanged() {
        // Refresh runs the filter again on every item, and IsSearching is then re-announced.
        _categorizedUnitStatusesView?.Refresh();
        RaisePropertyChanged(nameof(IsSearching));
    }

    private bool FilterUnitStatus(CadCategorizedUnitStatusViewModel unitStatus) {
        return string.IsNullOrWhiteSpace(_unitStatusSearchText) || unitStatus.ContainsText(_unitStatusSearchText);
    }

    public void Destroy() {
        // Releases only the view and leaves the list and its items as they are.
        _categorizedUnitStatusesView?.Destroy();
    }
}
