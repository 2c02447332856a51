/*
 * Contract for the victim receipt workflow view model, bound to a composite field by Initialise.
 * It exposes availability flags and commands for viewing or issuing a receipt.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface IVictimReceiptWorkflowViewModel : IViewModel, IMagicModeCompleteAction
    {
        void Initialise(ICompositeField field);
        
        bool IsIssueAvailable { get; }
        
        bool IsViewAvailable { get; }

        public ICommand ViewReceiptCommand { get; }
        public ICommand IssueVictimReceiptCommand { get; }
    }
}
