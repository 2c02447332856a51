/*
 * Sync status for display: a header, status text and an active flag, with changes of the flag
 * reported through IsActiveChanged.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Sync;

public interface IGlobalSyncViewModel
{
    event EventHandler? IsActiveChanged;
    string Header { get; }
    string SyncStatusText { get; }
    bool IsActive { get; }
}
