using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.Services.Resilience
{
    /// <summary>
    /// Responsible for tracking issues with the map content, such as layers that fail to load.
    /// </summary>
    public interface IMapResilienceService : IDestructible
    {
        void StartMonitoring(IMapLoader map);

        void StopMonitoring();
    }
}
