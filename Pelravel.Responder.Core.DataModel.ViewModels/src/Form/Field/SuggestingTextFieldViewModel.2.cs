/*
 * A single-value suggesting text field view model with no behavior of its own; everything comes
 * from its base class through the constructor.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class SuggestingTextFieldViewModel : BaseSuggestingTextFieldViewModel<ISuggestingTextField>
    {
        public SuggestingTextFieldViewModel(ISuggestingTextField primitiveField,
            ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
            : base(primitiveField, parentViewModel, formViewModelContext)
        {
        }
    }
}
