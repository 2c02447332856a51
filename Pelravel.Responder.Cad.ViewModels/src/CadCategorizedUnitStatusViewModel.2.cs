/*
 * Wraps an ICategorizedUnitStatus in a read-only view model. The constructor computes the status
 * code, the display strings, the group index and the category code once, and ContainsText matches
 * a search term against the status display string or its code, ignoring case.
 */
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadCategorizedUnitStatusViewModel : TrackableViewModelBase {

    public CadCategorizedUnitStatusViewModel(ICategorizedUnitStatus categorizedUnitStatus) {
        CategorizedUnitStatus = categorizedUnitStatus;

        UnitStatusCode = categorizedUnitStatus.UnitStatus.Code1;
        UnitStatus = categorizedUnitStatus.UnitStatus.ToDisplayString();
        UnitStatusCategory = categorizedUnitStatus.UnitStatusCategory.ToDisplayString();
        GroupIndex = categorizedUnitStatus.UnitStatusCategory.ToGroupIndex();
        StatusCategoryCode = categorizedUnitStatus.UnitStatusCategory.ToStatusCategoryCode();
    }

    public ICategorizedUnitStatus CategorizedUnitStatus { get; }
    public string UnitStatusCode { get; }
    public string UnitStatus { get; }
    public string UnitStatusCategory { get; }
    public StatusCategoryCode StatusCategoryCode { get; }
    public int GroupIndex { get; }

    /// <summary>
    /// Returns true when either the display string or the code contains the keyword under
    /// TextHelper's rule. The display string is checked first, and the code only when that fails.
    /// </summary>
    public bool ContainsText(string searchText) {
        return TextHelper.TextContainsKeyword(UnitStatus, searchText, StringComparison.OrdinalIgnoreCase) ||
               TextHelper.TextContainsKeyword(UnitStatusCode, searchText, StringComparison.OrdinalIgnoreCase);
    }
}
