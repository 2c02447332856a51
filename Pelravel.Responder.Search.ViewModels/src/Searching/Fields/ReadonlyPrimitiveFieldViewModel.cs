/*
 * Read-only row for a single primitive field, labeled from the model. DisplayValue is computed
 * once at construction, so later model changes are not reflected.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Search.ViewModels.Searching.Fields;

public class ReadonlyPrimitiveFieldViewModel : BaseReadonlyFieldViewModel
{
    public ReadonlyPrimitiveFieldViewModel(IUiContext uiContext, BaseReadonlyFieldViewModel parent, IPrimitiveField model) :
        base(uiContext, parent, model.Label)
    {
        DisplayValue = model.ToDisplayValue();
    }

    public string DisplayValue { get; }
}
