using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.Services.Resilience
{
    /// <summary>
    /// Describes a view modelling a map.
    /// Not readily implemented yet, it's just an extra abstraction layer.
    /// </summary>
    public interface IMapLoader : IDestructible
    {
        /// <summary>
        /// Raised when the load status for the map changes, e.g. when <see cref="LoadStatus"/> changes.
        /// </summary>
        event EventHandler? LoadStatusChanged;

        /// <summary>
        /// The load status for the map.
        /// </summary>
        public LoadStatus LoadStatus { get; }

        /// <summary>
        /// Tries to reload <em>failed layers</em> only.
        /// Does not attempt to retry loading the map itself.
        /// </summary>
        /// <returns>Task to represent the asynchronous operation.</returns>
        Task RetryLoadAsync();
    }
}
