/*
 * Initializes a form part with its form and update context. The part is disposable so it can be
 * cleaned up afterward.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    public interface IInternalFormInitializeAware : IDisposable
    {
        void Initialize(IFormInternal form, IFormUpdateContext context);
    }
}
