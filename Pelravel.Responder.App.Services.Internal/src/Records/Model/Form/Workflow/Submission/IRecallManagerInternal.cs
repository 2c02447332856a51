/*
 * The recall manager as its form uses it: created for the form through the parameterized factory,
 * reset when the form is reloaded, and disposed with the form.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;

public interface IRecallManagerInternal : IRecallManager, IParameterized<IFormInternal>, IDisposable
{
    void ResetRecallStatus(IFormUpdateContext context);
}
