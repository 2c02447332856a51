/*
 * Wraps one categorized unit status as display, grouping and sorting values that are computed
 * once, and matches search text against the status name and code without regard to case.
 */
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.App.ViewModels.Cad.Session
{
    public class CadCategorizedUnitStatusViewModel : BaseTrackableViewModel
    {
        public CadCategorizedUnitStatusViewModel(ICategorizedUnitStatus categorizedUnitStatus)
        {
            CategorizedUnitStatus = categorizedUnitStatus;
            // Only Code1 is read behind a null check, so a status without UnitStatus gets a null
            // code. Values are captured here, so later changes to the wrapped status are not
            // reflected.
            UnitStatusCode = categorizedUnitStatus.UnitStatus?.Code1;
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
        /// True when either the display name or the code contains the search text ignoring case;
        /// for example, "ab" matches code "AB1".
        /// </summary>
        public bool ContainsText(string searchText)
        {
            return TextHelper.TextContainsKeyword(UnitStatus, searchText, StringComparison.OrdinalIgnoreCase) ||
                    TextHelper.TextContainsKeyword(UnitStatusCode, searchText, StringComparison.OrdinalIgnoreCase);
        }
    }
}
