using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
    /// <summary>
    /// Interface for components that handle global non-bookset storage, and should be loaded/unloaded at startup/shutdown.
    /// </summary>
    public interface IGlobalStorageComponent
    {
        Task LoadGlobalStorageAsync() => Task.CompletedTask;

        Task UnloadGlobalStorageAsync() => Task.CompletedTask;
    }
}
