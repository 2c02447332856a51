/*
 * Writes the configured starting state into a form's metadata when Initialize finds no state,
 * optionally entering transient mode first.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions
{
    public sealed class SetInitialStateInitializationAction : IInternalFormInitializeAware, IDisposable
    {
        private readonly ClientFormState _toState;
        private readonly bool _isTransient;

        public SetInitialStateInitializationAction(ClientFormState toState, bool isTransient = false)
        {
            _toState = toState;
            _isTransient = isTransient;
        }

        public void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            // A form that already has a state, e.g. one reopened as Cancelled, keeps it, so
            // rerunning Initialize never resets it.
            if (form.InternalFormMetaData.FormState == null)
            {
                if (_isTransient)
                {
                    // For a transient initial state, StartTransientState is called before the
                    // state is written.
                    form.StartTransientState();
                }
                form.InternalFormMetaData.UpdateFormState(_toState, context);
            }
        }

        public void Dispose()
        {
        }
    }
}
