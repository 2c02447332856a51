/*
 * Downloads and holds the current spec and raises SpecUpdated when it changes. AvailableSpec may
 * be null, so callers can await WaitForAvailableSpecAsync or GetSpecAsync instead of polling
 * HasSpec.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface ISpecService
    {
        event EventHandler SpecUpdated;

        Task DownloadAsync(CancellationToken cancellationToken = default);

        Task WaitForAvailableSpecAsync(CancellationToken cancellationToken);

        ISpecRoot? AvailableSpec { get; }

        bool HasSpec();

        bool HasFormatNotSupportedByServer();

        Task<ISpecRoot?> GetSpecAsync(CancellationToken cancellationToken = default);
    }
}
