/*
 * Provides the agency spec. DownloadAsync fetches and stores it, GetSpecAsync reads it from
 * storage or the server, and AvailableSpec holds a parsed copy in memory. Code that must not block
 * reads AvailableSpec or HasSpec, while code that can wait calls WaitForAvailableSpecAsync first.
 * HasFormatNotSupportedByServer reports whether the server has rejected the spec's format.
 */
using Pelravel.Responder.Core.Configuration.Models;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface ISpecService
{
    /// <summary>
    /// Raised with plain EventArgs, so subscribers re-read the spec through AvailableSpec or
    /// GetSpecAsync.
    /// </summary>
    event EventHandler SpecUpdated;

    /// <summary>
    /// Downloads the JSON spec resource from the server and stores it locally
    /// </summary>
    /// <exception cref="InvalidDataException">The downloaded resource failed to be parsed as JSON</exception>
    Task DownloadAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the spec from storage or the server. Only use this result within the lifetime of
    /// a particular user session.
    /// </summary>
    /// <exception cref="NotPermittedException">
    /// The device doesn't have permission read the spec from the file system
    /// </exception>
    public Task<ISpecRoot> GetSpecAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Wait for the AvailableSpec value to be available unless we're certain that it isn't
    /// in <see cref="ISpecAvailabilityService"/>.
    /// </summary>
    Task WaitForAvailableSpecAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Gets an already parsed instance of the spec without having to retrieve it
    /// from storage or the server.
    /// Will be null before a spec is downloaded or cached.
    /// Access given to all services because the spec is persisted for
    /// the entire lifetime of the app.
    /// </summary>
    ISpecRoot? AvailableSpec { get; }

    /// <summary>
    /// A yes/no check that callers can make before reading AvailableSpec.
    /// </summary>
    bool HasSpec();

    /// <summary>
    /// Has the server rejected our spec because we sent it
    /// in the wrong format.
    /// </summary>
    /// <returns>
    /// <see langword="false"/> if we haven't downloaded the spec yet,
    /// <see langword="false"/> if the server has accepted our spec before,
    /// <see langword="true"/> otherwise
    /// </returns>
    bool HasFormatNotSupportedByServer();
}
