/*
 * Moves a form between the device and the server. SendAsync uploads a FormSendRequestV3, and
 * RetrieveAsync fetches the server copy of an IFormInternal. Both report a SendResult, so a
 * retrieval is described by the same result type as a send.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    /// <summary>
    /// The interface declared here is IFormDataTransferService, which IFormContext exposes as
    /// FormDataTransferService.
    /// </summary>
    public interface IFormDataTransferService
    {
        /// <summary>
        /// Sends the given form to the server.
        /// </summary>
        /// <param name="request">The form request to send.</param>
        /// <param name="cancellationToken">token used to cancel the request.</param>
        Task<SendResult> SendAsync(FormSendRequestV3 request, CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves the given form from the server.
        /// </summary>
        /// <param name="form">the form to retrieve.</param>
        /// <param name="cancellationToken">token used to cancel the request.</param>
        Task<SendResult> RetrieveAsync(IFormInternal form, CancellationToken cancellationToken);

    }
}
