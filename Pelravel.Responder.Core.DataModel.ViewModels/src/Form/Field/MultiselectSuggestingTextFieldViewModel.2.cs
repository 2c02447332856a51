/*
 * A multiselect suggesting text field view model that adds nothing to its base class and only
 * passes the field, parent view model and form context to the base constructor.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class MultiselectSuggestingTextFieldViewModel :
        BaseMultiselectSuggestingTextFieldViewModel<IMultiselectSuggestingTextField>
    {
        public MultiselectSuggestingTextFieldViewModel(IMultiselectSuggestingTextField primitiveField,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }
    }
}
