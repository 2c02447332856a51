/*
 * Gives a form screen its form, its action bar view model and the navigation region it is hosted
 * in.
 */
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public interface IFormViewModel : IViewModel
{
    FormViewModel Form { get; }
    FormActionsViewModel FormActions { get; }
    IRegion Region { get; }
}
