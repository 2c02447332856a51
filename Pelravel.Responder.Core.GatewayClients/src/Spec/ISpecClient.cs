/*
 * Declares the contract for reaching the spec service: a liveness probe, an agency's resource
 * manifest, a spec body fetched by URL and format, and a raw download.
 */
namespace Pelravel.Responder.Core.GatewayClients.Spec;

using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Resources;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.IO;

public interface ISpecClient
{
	Task LivenessAsync();

	Task LivenessAsync(CancellationToken cancellationToken);

	Task<ResourcesRoot> GetSpecManifestAsync(string agency);

	Task<ResourcesRoot> GetSpecManifestAsync(string agency, CancellationToken cancellationToken);

	Task<SpecDto> GetSpecBodyAsync(string url, string supportedFormat);

	Task<SpecDto> GetSpecBodyAsync(string url, string supportedFormat, CancellationToken cancellationToken);

	/// <summary>
	/// Writes into a stream the caller supplies instead of returning one, and is the only member
	/// here with no overload lacking a cancellation token.
	/// </summary>
	Task DownloadAsync(Stream resultStream, Uri uri, string supportedFormat, CancellationToken cancellationToken);
}
