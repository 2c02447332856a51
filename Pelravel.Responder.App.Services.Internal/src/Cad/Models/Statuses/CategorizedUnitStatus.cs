/*
 * Pairs a unit status code with its category code. Availability and validity are computed once
 * from the status code at construction, while the clear-category and required-fields checks run on
 * each read.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Statuses;

public class CategorizedUnitStatus : ICategorizedUnitStatus
{
    public CategorizedUnitStatus(Code unitStatus, Code unitStatusCategory)
    {
        UnitStatus = unitStatus;
        UnitStatusCategory = unitStatusCategory;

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
