using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form;

/// <summary>
/// Provides contextual information for the form
/// </summary>
public interface IFormContext
{
    /// <summary>
    /// Provides access to managing the balancing
    /// of entities on a form
    /// </summary>
    IEntitiesProvider EntitiesProvider { get; }

    /// <summary>
    /// Evalutes the configured workflows
    /// </summary>
    IWorkflowFactory WorkflowFactory { get; }

    /// <summary>
    /// References the user permissions
    /// </summary>
    IPermissionService Permissions { get; }

    /// <summary>
    /// Save the form to the database
    /// </summary>
    /// <param name="savedForm"></param>
    /// <returns>The status of the save request</returns>
    Task<SaveResultStatus> SaveAsync(SavedForm savedForm);

    /// <summary>
    /// Send the form to the server
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>The status of the send request or null if nothing was pending</returns>
    Task<SendResult> SendAsync(FormSendRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Print the provided form to all configured printers
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    Task PrintFormAsync(IFormInternal form);

    /// <summary>
    /// Generate a PDF from the record
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    Task<Stream> PrintToPdfStreamAsync(IFormInternal form);

    /// <summary>
    /// Generate the embedded pdf data content for the form and print template
    /// </summary>
    /// <param name="form"></param>
    /// <returns></returns>
    Task<string> PrintToEmbeddedPdfAsync(IFormInternal form);

    /// <summary>
    /// Generate and upload the attachment for the provided record and template
    /// </summary>
    /// <param name="form"></param>
    /// <param name="template"></param>
    /// <param name="filename"></param>
    /// <returns></returns>
    Task<IEvidenceItem> GenerateAndUploadAttachmentAsync(IFormInternal form, string template, string filename);

    /// <summary>
    /// Gets the serial number from a pool type
    /// </summary>
    /// <param name="poolType"></param>
    /// <returns></returns>
    string GetSerialNumber(string poolType);

    /// <summary>
    /// Gets the current user
    /// </summary>
    /// <returns></returns>
    IUser? GetUser();

    /// <summary>
    /// Gets the current location
    /// </summary>
    /// <returns></returns>
    ILocation GetLastKnownLocationValue();

    /// <summary>
    /// Lookup the address for a given location
    /// </summary>
    /// <param name="requestLocation"></param>
    /// <param name="includeBoundaryInformation"></param>
    /// <param name="cancellationToken"></param>
    /// <returns>The address value, or null if unsuccessful</returns>
    Task<AddressValue?> LookupAddressAsync(GeoCoordinate? requestLocation, bool includeBoundaryInformation, CancellationToken cancellationToken);

    /// <summary>
    /// Gets the current app's install id
    /// </summary>
    /// <returns></returns>
    string GetAppInstallId();

    /// <summary>
    /// Gets the current device id
    /// </summary>
    /// <returns></returns>
    string? GetDeviceId();

    /// <summary>
    /// Gets the name of the current device
    /// </summary>
    /// <returns></returns>
    string GetDeviceName();

    /// <summary>
    /// Gets the current app version
    /// </summary>
    /// <returns></returns>
    string GetAppVersion();

    /// <summary>
    /// Gets the current spec name
    /// </summary>
    /// <returns></returns>
    string? GetSpecName();

    /// <summary>
    /// Gets the current spec version
    /// </summary>
    /// <returns></returns>
    string GetSpecVersion();

    /// <summary>
    /// Executes an operation on a background thread without
    /// blocking. Any exceptions are handled by a global exception
    /// handler
    /// </summary>
    /// <param name="operation"></param>
    /// <returns></returns>
    void FireAndForget(Func<Task> operation);
}
