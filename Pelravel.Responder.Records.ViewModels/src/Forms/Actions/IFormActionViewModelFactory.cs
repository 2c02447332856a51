/*
 * Declares a factory that turns one form and one of its form actions into a detail bar action view
 * model.
 */
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions
{
    public interface IFormActionViewModelFactory
    {
        IFormDetailBarActionViewModel CreateActionViewModel(IForm form, IFormAction action);
    }
}
