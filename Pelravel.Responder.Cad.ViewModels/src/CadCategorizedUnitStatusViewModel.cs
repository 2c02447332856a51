/*
 * Wraps one categorized unit status for display. At construction it copies the code, display text,
 * category text, group index and category code into read-only properties, so grouping, sorting and
 * filtering always read fixed values. ContainsText is the match test that the status list filter
 * uses.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels
{
    /// <summary>
    /// View model for categorized unit status
    /// </summary>
    public class CadCategorizedUnitStatusViewModel : TrackableViewModelBase
    {
        #region Ctor

        public CadCategorizedUnitStatusViewModel(ICategorizedUnitStatus categorizedUnitStatus)
        {
            CategorizedUnitStatus = categorizedUnitStatus;

            // The code is read through a null-conditional on UnitStatus, so a missing status gives
            // a null code.
            UnitStatusCode = categorizedUnitStatus.UnitStatus?.Code1;
            UnitStatus = categorizedUnitStatus.UnitStatus.ToDisplayString();
            UnitStatusCategory = categorizedUnitStatus.UnitStatusCategory.ToDisplayString();
            // GroupIndex sets the order of the groups in the list's sort, which is applied before
            // the status text.
            GroupIndex = categorizedUnitStatus.UnitStatusCategory.ToGroupIndex();
            StatusCategoryCode = categorizedUnitStatus.UnitStatusCategory.ToStatusCategoryCode();
        }

        #endregion // Ctor

        #region Bindable Members

        public ICategorizedUnitStatus CategorizedUnitStatus { get; }

        public string UnitStatusCode { get; }

        public string UnitStatus { get; }

        public string UnitStatusCategory { get; }

        public StatusCategoryCode StatusCategoryCode { get; }

        public int GroupIndex { get; }

        public bool ContainsText(string searchText)
        {
            // Matches when the search text appears in either the display text or the code,
            // ignoring case, so searching by a status code also finds the status.
            return UnitStatus.TextContainsKeyword(searchText, StringComparison.OrdinalIgnoreCase)
                || UnitStatusCode.TextContainsKeyword(searchText, StringComparison.OrdinalIgnoreCase);
        }

        #endregion // Bindable Members
    }
}
