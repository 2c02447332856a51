/*
 * Declares a view model that raises property-change notifications and exposes the form view model,
 * the form's actions view model and a navigation region.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Events;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public interface IFormViewModel : IViewModel, INotifyPropertyChanged
    {
        FormViewModel Form { get; }
        FormActionsViewModel FormActions { get; }
        IRegion Region { get; }
    }
}
