/*
 * Read-only leaf field whose label follows the model's dynamic label. Its display text is computed
 * once, in the constructor, so later changes to the model's value are not reflected.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Fields
{
    public class ReadonlyPrimitiveFieldViewModel : BaseReadonlyFieldViewModel
    {
        public ReadonlyPrimitiveFieldViewModel(
            IUiContext uiContext,
            BaseReadonlyFieldViewModel? parent,
            IPrimitiveField model) : base(uiContext, parent, model.Label)
        {
            DisplayValue = model.ToDisplayValue();
        }

        public string? DisplayValue { get; }
    }
}
