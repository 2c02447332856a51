/*
 * Wraps the spec gateway client with logging around each call and passes through its results and
 * errors unchanged. The manifest, spec body and print-item download each open a server scope
 * naming the item type and, where given, the agency or URL. Each then logs start, success with key
 * response fields, or failure before rethrowing. Liveness goes through the base class's
 * LogCheckLivenessAsync, and the overloads without a token pass CancellationToken.None.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.GatewayClients.Spec;
using Pelravel.Responder.Core.GatewayClients.Internal.Spec;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public class LoggingSpecClient : LoggingClientBase, ISpecClient
{
    private readonly ISpecClient _child;

    public LoggingSpecClient(SpecClient child, ILogger<LoggingSpecClient> logger)
        : base(LoggingServiceName.Configuration, logger)
    {
        _child = child;
    }

    public Task LivenessAsync() => LivenessAsync(CancellationToken.None);

    public Task LivenessAsync(CancellationToken cancellationToken)
    {
        return LogCheckLivenessAsync(() => _child.LivenessAsync(cancellationToken));
    }

    public Task<Core.Configuration.Models.Agency.Resources.ResourcesRoot> GetSpecManifestAsync(string agency) =>
        GetSpecManifestAsync(agency, CancellationToken.None);

    public async Task<Core.Configuration.Models.Agency.Resources.ResourcesRoot> GetSpecManifestAsync(
        string agency,
        CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.ClientSpecManifest, agency)))
        {
            _logger.LogStartOperation("Getting agency spec manifest");
            try
            {
                var content = await _child.GetSpecManifestAsync(agency, cancellationToken);
                // Only format 1.0.0 is expected. Any other value, including a null manifest or a
                // missing format, logs a warning, but the content is still returned unchanged.
                if ("1.0.0" != content?.SpecFormat?.Format)
                {
                    _logger.LogWarning(
                        "Unexpected spec manifest format, expected: {specExpectedManifestFormat}, actual: {specActualManifestFormat}",
                        "1.0.0",
                        content?.SpecFormat?.Format);
                }
                // Logs the SpecFormat object itself, which is null when the manifest is null.
                _logger.LogEndOperationSuccess(
                    "Received agency spec manifest, format={specManifestFormat}",
                    content?.SpecFormat);
                return content;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting agency spec manifest");
                throw;
            }
        }
    }

    public Task<SpecDto> GetSpecBodyAsync(string url, string supportedFormat) =>
        GetSpecBodyAsync(url, supportedFormat, CancellationToken.None);

    public async Task<SpecDto> GetSpecBodyAsync(
        string url,
        string supportedFormat,
        CancellationToken cancellationToken)
    {
        using (BeginServerScope(s => s.GetItemOperation(ItemType.ClientSpecBody, url)))
        {
            _logger.LogStartOperation("Getting agency spec body");
            try
            {
                var content = await _child.GetSpecBodyAsync(url, supportedFormat, cancellationToken);
                // Null-conditional access means a null body or missing package info logs null name
                // and version instead of throwing, and the body is still returned.
                _logger.LogEndOperationSuccess(
                    "Received agency spec {specPackageName} {specPackageVersion}",
                    content?.PackageInfo?.Name,
                    content?.PackageInfo?.Version);
                return content;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting agency spec body");
                throw;
            }
        }
    }

    /// <summary>
    /// Downloads have no overload without a token. The URI fills the name placeholder in the start,
    /// success and failure entries.
    /// </summary>
    public async Task DownloadAsync(
        Stream resultStream,
        Uri uri,
        string supportedFormat,
        CancellationToken cancellationToken)
    {
        // The scope carries only the PrintItem type, without the URI, unlike the manifest and body
        // scopes.
        using (BeginServerScope(s => s.GetItemOperation(ItemType.PrintItem)))
        {
            _logger.LogStartOperation("Getting print item {name}", uri);
            try
            {
                await _child.DownloadAsync(resultStream, uri, supportedFormat, cancellationToken);
                _logger.LogEndOperationSuccess("Received print item {name}", uri);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting print item {name}", uri);
                throw;
            }
        }
    }
}
