using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Distribution
{
    /// <summary>
    /// Manager distribution change events on forms
    /// </summary>
    public interface IDownloadFormHandler
    {
        /// <summary>
        /// This is called before form dowload, and used to mark the existing stored form as pending download.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task OnPendingFormDownloadAsync(string id, CancellationToken cancellationToken);

        /// <summary>
        /// This is called if the form download fails, and updates the state of the form to be re-attemptable.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task OnErrorDownloadingAsync(string id, CancellationToken cancellationToken);

        /// <summary>
        /// When we download a new form from the server, we must process and save it.
        /// </summary>
        /// <param name="formDto"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task HandleDownloadedFormAsync(Form formDto, CancellationToken cancellationToken);

        /// <summary>
        /// This is sent when we receive a 403 forbidden response, and we want to do anything we need to mitigate it
        /// from the user side. In the short term this should do the same thing as delete, but firing a message that
        /// would allow us to put up a dialog about access being removed etc.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task HandleServerAccessDeniedAsync(string id, CancellationToken cancellationToken);

        /// <summary>
        /// The form has been deleted on the server, and this should handle deleted it locally and what actions are
        /// involved in such a thing.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task HandleServerDeleteAsync(string id, CancellationToken cancellationToken);

        /// <summary>
        /// Handle marking, possibly a separately, that a form is expired.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="expiry"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task HandleFormExpiryAsync(string id, DateTimeOffset? expiry, CancellationToken cancellationToken);

        /// <summary>
        /// This is used as a signal from the distribution change processor informing us that it is done with the updates.
        /// This is used when downloading changes, since we process them locally.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task WaitUntilSaved(string id, CancellationToken cancellationToken);
    }
}
