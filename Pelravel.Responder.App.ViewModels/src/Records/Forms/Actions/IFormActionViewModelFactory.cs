/*
 * Builds the detail bar view model for one form action, given the form and the navigation context
 * the action runs in. The aliases bind IForm and IFormAction to the records service model types.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using IForm = Pelravel.Responder.App.Services.Records.Model.IForm;
using IFormAction = Pelravel.Responder.App.Services.Records.Model.FormAction.IFormAction;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions;

/// <summary>
/// A factory that can create IFormActionViewModels based on a given IFormAction from the server.
/// </summary>
public interface IFormActionViewModelFactory
{
    IFormDetailBarActionViewModel CreateActionViewModel(
        IForm form,
        IFormAction action,
        INavigationContext navigationContext
    );
}
