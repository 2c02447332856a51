/*
 * Binds a text field exactly as TextFieldViewModel does and adds no behaviour of its own; only its
 * type and its logger category differ from the base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class CredentialsFieldViewModel: TextFieldViewModel
{
    public CredentialsFieldViewModel(ITextField textField, ILogger<CredentialsFieldViewModel> logger,
        ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext) : base(textField, logger,
        parentViewModel, formViewModelContext)
    {
    }
}
