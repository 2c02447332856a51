/*
 * Runs a delegate supplied after construction as a wrapped form action. A creator calls
 * InitialiseAction to store the delegate. Execute first asks the base class's CanExecute and
 * returns without acting when it is false. If InitialiseAction was never called, Execute does
 * nothing, because the stored delegate is null.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions
{
    public class SimpleWrappedActionViewModel : BaseWrappedActionViewModel<IFormActionWrapper>
    {
        private Action _executeAction;

        public SimpleWrappedActionViewModel(ILogger<SimpleWrappedActionViewModel> logger, 
            IUiContext context, IFormActionViewModelFactory factory) : base(logger, context, factory)
        {
        }

        public void InitialiseAction(Action executeAction)
        {
            _executeAction = executeAction;
        }

        protected override void Execute()
        {
            if (!base.CanExecute())
            {
                return;
            }

            _executeAction?.Invoke();
        }
    }
}
