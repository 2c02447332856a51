/*
 * Builds internal forms from five sources: a distributed form response, a conflict response from a
 * send, a temporary form response, a stored form, and a form name for a new form. Only the
 * distribution and stored paths are asynchronous and take a cancellation token.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Factory
{
    public interface IFormFactory
    {
        Task<IFormInternal> CreateFromDistributionAsync(FormResponse formResponse, System.Threading.CancellationToken cancellationToken);

        IFormInternal CreateFromConflictResponse(FormSendResponseV3 conflictResponse);

        IFormInternal CreateTemporary(FormResponse formResponse);

        Task<IFormInternal> CreateFromStoredAsync(Repositories.SavedForm saved, System.Threading.CancellationToken cancellationToken);

        IFormInternal CreateNewForm(string formName);

        bool IsDisplayableForm(string ccRmsName);
    }
}
