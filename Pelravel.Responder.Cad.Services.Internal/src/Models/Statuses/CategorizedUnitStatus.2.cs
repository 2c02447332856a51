/*
 * Pairs a unit status code with its category code. Availability and validity are computed once
 * from the status at construction, while the clear-category and required-field checks are
 * evaluated on every access.
 */
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Statuses
{
    public class CategorizedUnitStatus : ICategorizedUnitStatus
    {
        public CategorizedUnitStatus(Code unitStatus, Code unitStatusCategory)
        {
            UnitStatus = unitStatus;
            UnitStatusCategory = unitStatusCategory;
            // These are a snapshot taken here, unlike IsClearCode and HasRequiredFields, which
            // query the codes each time.
            IsAvailable = unitStatus.IsAvailable();
            IsValid = unitStatus.IsValid();
        }

        public Code UnitStatus { get; }

        public Code UnitStatusCategory { get; }

        public bool IsAvailable { get; }

        public bool IsValid { get; }

        public bool IsClearCode => UnitStatusCategory.IsClearCategoryCode();

        public bool HasRequiredFields => UnitStatus.HasRequiredFields();
    }
}
