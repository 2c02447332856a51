/*
 * Defines a view model that reports whether a victim receipt can be issued or viewed, provides
 * commands for each action, and is set up from a composite field. It also acts as a magic-mode
 * completion action.
 */
using System.Windows.Input;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IVictimReceiptWorkflowViewModel : IMagicModeCompleteAction, IDestructible
    {
        bool IsIssueAvailable { get; }
        
        bool IsViewAvailable { get; }
        
        ICommand ViewReceiptCommand { get; }
        
        ICommand IssueVictimReceiptCommand { get; }
        
        /// <summary>
        /// Binds the view model to the composite field that its availability flags and commands
        /// refer to.
        /// </summary>
        void Initialise(ICompositeField field);
    }
}
