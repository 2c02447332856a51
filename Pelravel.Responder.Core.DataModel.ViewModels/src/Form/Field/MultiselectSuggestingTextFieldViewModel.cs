/*
 * Screen model for a multiselect suggesting text field; it only binds the typed field to the
 * shared multiselect suggesting base, so all of its behaviour is inherited from there.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class MultiselectSuggestingTextFieldViewModel : BaseMultiselectSuggestingTextFieldViewModel<IMultiselectSuggestingTextField>
{
    public MultiselectSuggestingTextFieldViewModel(IMultiselectSuggestingTextField primitiveField, ILogger<MultiselectSuggestingTextFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(primitiveField, logger, parentViewModel, formViewModelContext)
    {
    }
}
