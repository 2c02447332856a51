/*
 * Presents a unit status choice field as a grouped, sorted, searchable list. Each valid code of
 * the field becomes a categorized status item. A collection view over those items groups by
 * UnitStatusCategory, sorts by GroupIndex and then UnitStatus, and filters by SearchText. The view
 * is refreshed when the search text actually changes and is destroyed together with the field.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadUnitStatusFieldViewModel : BasePrimitiveFieldViewModel<Code, IChoiceField>
{
    public CadUnitStatusFieldViewModel(
        IChoiceField field,
        ICompositeNodeViewModel parentViewModel,
        IFormViewModelContext formViewModelContext,
        ICadCodedValueSource cadCodedValueSource) 
        : base(field, parentViewModel, formViewModelContext)
    {
        // Invalid codes are skipped, and each remaining code's Id is resolved through the coded
        // value source.
        Statuses = Field.Codes
            .Where(x => x.IsValid())
            .Select(x => new CadCategorizedUnitStatusViewModel(
                cadCodedValueSource.GetCategorizedUnitStatus(x.Id)))
            .ToList();

        // Must run after Statuses is filled, because the default view is taken over that list.
        InitializeCollectionView();
    }

    private void InitializeCollectionView()
    {
        _statusesCollectionView = Context.CollectionViewManager.GetDefaultView(Statuses);
        var groupDescription = new PropertyGroupDescription("UnitStatusCategory");
        var sortDescriptionCategory = new SortDescription("GroupIndex");
        var sortDescriptionStatus = new SortDescription("UnitStatus");
        _statusesCollectionView.GroupDescriptions.Add(groupDescription);
        _statusesCollectionView.SortDescriptions.Add(sortDescriptionCategory);
        _statusesCollectionView.SortDescriptions.Add(sortDescriptionStatus);
        // The filter casts each item, so the view must hold only CadCategorizedUnitStatusViewModel
        // items.
        _statusesCollectionView.Filter = obj => FilterUnitStatus((CadCategorizedUnitStatusViewModel)obj);
    }

    public List<CadCategorizedUnitStatusViewModel> Statuses { get; }

    private string _searchText;

    public string SearchText
    {
        get => _searchText;
        set
        {
            // Refreshes only when SetProperty reports a change, so assigning the same text again
            // does not refilter.
            if (SetProperty(ref _searchText, value))
            {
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
        // A null, empty or whitespace-only search shows every status. Otherwise matching is left
        // to the item's ContainsText.
        return string.IsNullOrWhiteSpace(_searchText) || unitStatus.ContainsText(_searchText);
    }

    private ICollectionView _statusesCollectionView;

    public override void Destroy()
    {
        base.Destroy();
        _statusesCollectionView?.Destroy();
    }
}
