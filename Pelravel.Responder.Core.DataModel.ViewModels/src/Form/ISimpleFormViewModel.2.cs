/*
 * Simple form shown as a wizard item. It exposes magic mode, a busy state with its message, and a
 * submit command with its label.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form
{
    public interface ISimpleFormViewModel : ICompositeNodeViewModel, IWizardItemViewModel
    {
        IMagicModeViewModel MagicMode { get; }
        
        bool IsBusy { get; }
        string BusyMessage { get; }
        string SubmitButtonLabel { get; }
        ActionCommand SubmitCommand { get; }
    }
}
