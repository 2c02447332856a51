/*
 * Sync status view model with a header, status text, and an IsActive flag announced through
 * IsActiveChanged.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Sync
{
    public interface IGlobalSyncViewModel
    {
        event EventHandler IsActiveChanged;

        string Header { get; }

        string SyncStatusText { get; }

        bool IsActive { get; }
    }
}
