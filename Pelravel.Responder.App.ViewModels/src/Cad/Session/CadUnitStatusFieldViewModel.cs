/*
 * Builds the status choice list from the field's codes. Only codes that pass IsValid and that the
 * coded value source resolves to a categorized unit status are kept, each wrapped in a view model.
 * A collection view over that list groups items by category, sorts them by group index and then by
 * status, and filters them by the search text. Changing SearchText refreshes the view so the
 * filter runs again, and Destroy releases the view after the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadUnitStatusFieldViewModel
    : BasePrimitiveFieldViewModel<Code, IChoiceField>
{
    private string _searchText;
    private ICollectionView _statusesCollectionView;

    public CadUnitStatusFieldViewModel(
        IChoiceField field,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext,
        ICadCodedValueSource cadCodedValueSource)
        : base(
            field,
            formViewModelContext.LoggerFactory.CreateLogger<CadUnitStatusFieldViewModel>(),
            parentViewModel,
            formViewModelContext)
    {
        // Codes that fail IsValid, or for which the source returns null, are dropped, so Statuses
        // can be shorter than field.Codes or empty; the list is not changed after construction.
        Statuses = field.Codes
            .Where(x => x.IsValid())
            .Select(x => cadCodedValueSource.GetCategorizedUnitStatus(x.Id))
            .Where(x => x != null)
            .Select(x => new CadCategorizedUnitStatusViewModel(x))
            .ToList();

        // Must run after Statuses is assigned, because the view is obtained for that list
        // instance.
        InitializeCollectionView();
    }

    private void InitializeCollectionView()
    {
        _statusesCollectionView = Context.CollectionViewManager.GetDefaultView(Statuses);

        var statusCategoryGroup = new PropertyGroupDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatusCategory));
        // Sort descriptions apply in the order they are added, so GroupIndex decides first and
        // UnitStatus only orders items with an equal GroupIndex.
        var sortByUnitOrder = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.GroupIndex), SortDirection.Ascending);
        var sortByName = new SortDescription(nameof(CadCategorizedUnitStatusViewModel.UnitStatus), SortDirection.Ascending);

        _statusesCollectionView.GroupDescriptions.Add(statusCategoryGroup);
        _statusesCollectionView.SortDescriptions.Add(sortByUnitOrder);
        _statusesCollectionView.SortDescriptions.Add(sortByName);

        // The cast holds because the view wraps Statuses, whose items are all
        // CadCategorizedUnitStatusViewModel.
        _statusesCollectionView.Filter = o => FilterUnitStatus((CadCategorizedUnitStatusViewModel)o);
    }

    public List<CadCategorizedUnitStatusViewModel> Statuses { get; }

    public string SearchText
    {
        get => _searchText;
        set
        {
            if (SetProperty(ref _searchText, value))
            {
                // Only runs when SetProperty reports a change, so assigning the same text again
                // does not refresh the view.
                OnSearchTextChanged();
            }
        }
    }

    private void OnSearchTextChanged()
    {
        _statusesCollectionView?.Refresh();
    }

    private bool FilterUnitStatus(CadCategorizedUnitStatusViewModel unitStatus)
    {
        // Null, empty or whitespace-only search text shows every status; otherwise ContainsText
        // decides the match.
        return string.IsNullOrWhiteSpace(_searchText) || unitStatus.ContainsText(_searchText);
    }

    public override void Destroy()
    {
        base.Destroy();
        // The view is destroyed after the base cleanup has run.
        _statusesCollectionView?.Destroy();
    }
}
