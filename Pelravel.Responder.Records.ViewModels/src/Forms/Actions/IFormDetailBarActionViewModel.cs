using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions
{
    /// <summary>
    /// ViewModel for drawer actions that are part of the <see cref="FormActionsViewModel"/>
    /// </summary>
    public interface IFormDetailBarActionViewModel : IDestructible, IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Determines the label (if any) and control for a given form action type.
        /// </summary>
        FormActionDisplayType DisplayType { get; }

        /// <summary>
        /// Form this action belongs to
        /// </summary>
        IForm Form { get; }

        /// <summary>
        /// Label for the viewmodel
        /// </summary>
        object Label { get; }

        /// <summary>
        /// Command to execute the action
        /// </summary>
        ActionCommand Command { get; }
    }
}
