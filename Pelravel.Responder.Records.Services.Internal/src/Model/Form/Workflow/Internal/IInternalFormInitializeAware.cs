/*
 * Initialize receives the internal form and an update context, and the type is disposable for
 * later cleanup.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalFormInitializeAware : IDisposable
    {
        void Initialize(IFormInternal form, IFormUpdateContext context);
    }
}
