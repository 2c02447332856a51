/*
 * Gives suggesting text fields a view model. All of its behaviour comes from the generic
 * suggesting-text base with ISuggestingTextField as the field type, and the constructor only
 * forwards its arguments.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class SuggestingTextFieldViewModel : BaseSuggestingTextFieldViewModel<ISuggestingTextField>
    {
        public SuggestingTextFieldViewModel(
            ISuggestingTextField primitiveField,
            ILogger<SuggestingTextFieldViewModel> logger,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext)
            : base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
        }
    }
}
