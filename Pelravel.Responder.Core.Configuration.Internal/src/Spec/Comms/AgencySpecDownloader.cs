/*
 * Fetches the agency's spec manifest from the gateway through a newly created spec client, then
 * starts one download per listed resource at the same time and hands each result to the caller's
 * ISpecDownloadHandler. Client specs are fetched and passed on as spec bodies. Print templates and
 * print resources are passed as a writer delegate, so the handler decides which stream they go
 * into. Any other resource type is skipped. The agency comes from the current user's identity, so
 * a user must be available before DownloadAsync is called.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Resources;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Spec;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;

/// <summary>
/// This class downloads and parses the spec resource list, and then downloads each resource it can, then
/// passes them to the <see cref="ISpecDownloadHandler"/>.
/// </summary>
public class AgencySpecDownloader : IAgencySpecDownloader
{
    private readonly ILogger<AgencySpecDownloader> _logger;
    private readonly IFactory<ISpecClient> _specClientFactory;
    private readonly IIdentitySource _identitySource;

    public AgencySpecDownloader(
        ILogger<AgencySpecDownloader> logger,
        IFactory<ISpecClient> specClientFactory,
        IIdentitySource identitySource)
    {
        _logger = logger;
        _specClientFactory = specClientFactory;
        _identitySource = identitySource;
    }

    /// <summary>
    /// Waits for all resource tasks together. If any fail, an ApiException among the failures is
    /// thrown in preference to whatever exception the await raised, so callers can check its status
    /// code; SpecService checks for NotAcceptable.
    /// </summary>
    public async Task DownloadAsync(ISpecDownloadHandler downloadHandler, CancellationToken cancellationToken)
    {
        var resourceList = await GetSpecResourceListAsync(cancellationToken);

        // Select is lazy, so each resource's download starts only when Task.WhenAll enumerates the
        // sequence, which it does once.
        var tasks = resourceList.Select(resource => ProcessResourceAsync(resource, downloadHandler, cancellationToken));
        var whenAll = Task.WhenAll(tasks);
        try
        {
            await whenAll;
        }
        catch (Exception) when (whenAll.Exception != null)
        {
            // whenAll.Exception collects every failure, and the first ApiException in task order
            // is chosen. When there is none, the bare throw keeps the exception that the await
            // raised.
            var apiException = whenAll.Exception.InnerExceptions.OfType<ApiException>().FirstOrDefault();
            if (apiException != null)
            {
                // Throwing the instance, rather than rethrowing, gives it a stack trace starting
                // at this point.
                throw apiException;
            }

            throw;
        }
    }

    /// <summary>
    /// The manifest's resources are returned as they are; an empty collection lets DownloadAsync
    /// finish without calling the handler.
    /// </summary>
    private async Task<ICollection<AgencyResource>> GetSpecResourceListAsync(CancellationToken cancellationToken)
    {
        var agency = _identitySource.User.Agency;
        var specClient = _specClientFactory.Create();
        var manifest = await specClient.GetSpecManifestAsync(agency, cancellationToken);
        return manifest.Resources;
    }

    private Task ProcessResourceAsync(AgencyResource resource, ISpecDownloadHandler downloadHandler, CancellationToken cancellationToken)
    {
        return resource.Type switch
        {
            AgencyResourceType.ClientSpec => ProcessClientSpec(resource, downloadHandler, cancellationToken),
            AgencyResourceType.PrintTemplate => ProcessPrintItem(resource, downloadHandler, PrintItemType.Template, cancellationToken),
            AgencyResourceType.PrintResource => ProcessPrintItem(resource, downloadHandler, PrintItemType.Resource, cancellationToken),
            _ => Task.CompletedTask
        };
    }

    private async Task ProcessClientSpec(AgencyResource resource, ISpecDownloadHandler downloadHandler, CancellationToken cancellationToken)
    {
        var specClient = _specClientFactory.Create();
        // The same literal version string is used by SavedSpec to store and read its config.
        var specBody = await specClient.GetSpecBodyAsync(resource.Url, "8.13.0", cancellationToken);
        await downloadHandler.HandleDownloadedAgencySpecAsync(specBody);
    }

    private async Task ProcessPrintItem(AgencyResource resource, ISpecDownloadHandler downloadHandler,
        PrintItemType itemType, CancellationToken cancellationToken)
    {
        var specClient = _specClientFactory.Create();
        var resourceUri = new Uri(resource.Url);
        var format = itemType.ToSupportedFormat();
        var printItem = new PrintItem(resource.Name, itemType);
        // Nothing is downloaded at this point: the handler receives a delegate that writes the
        // resource into whatever stream it supplies, and the cancellation token is captured in
        // that delegate.
        await downloadHandler.HandleDownloadedPrintTemplateAsync(
            resultStream => specClient.DownloadAsync(resultStream, resourceUri, format, cancellationToken),
            printItem);
    }
}
