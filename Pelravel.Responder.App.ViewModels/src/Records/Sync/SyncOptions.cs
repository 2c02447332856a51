/*
 * Holds how a sync view reads its aggregator and words its status. Object initializers run the
 * parameterless constructor, so values left unset keep Total and the default status text.
 */
using System;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.ViewModels.Records.Sync;

public struct SyncOptions
{
    public SyncOptions()
    {
        MonitoringMode = MonitoringMode.Total;
        StatusTextFunc = status => status.ToSyncStatusText();
    }

    public MonitoringMode MonitoringMode { get; init; }
    public Func<SyncStatus, string> StatusTextFunc { get; init; }
}
