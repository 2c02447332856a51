using System;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Location
{
    /// <summary>
    /// Handle location updates.
    /// </summary>
    public interface IMapLocationServiceCore
    {
        /// <summary>
        /// Raised when <see cref="IsAvailable"/> changes.
        /// </summary>
        event EventHandler StatusUpdated;

        /// <summary>
        /// Raised when <see cref="LastKnownLocation"/> changes.
        /// </summary>
        event EventHandler<ILocation> LocationUpdated;

        /// <summary>
        /// Last known location, or <see langword="null" /> if none is known.
        /// </summary>
        ILocation? LastKnownLocation { get; }

        /// <summary>
        /// False if location is unavailable.
        /// </summary>
        bool IsAvailable { get; }
    }
}
