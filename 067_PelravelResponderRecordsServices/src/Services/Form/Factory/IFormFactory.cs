using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Factory
{
    public interface IFormFactory
    {
        Task<IFormInternal> CreateFromDistributionAsync(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form dto, System.Threading.CancellationToken cancellationToken);

        IFormInternal CreateFromConflictResponse(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form dto);

        IFormInternal CreateTemporary(Pelravel.Responder.Core.GatewayClients.Generated.Records.Form dto);

        Task<IFormInternal> CreateFromStoredAsync(Repositories.SavedForm saved, System.Threading.CancellationToken cancellationToken);

        IFormInternal CreateNewForm(string formName);
    }
}
