/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: how far loading an
 * item has got, and the event that reports a change.
 */
namespace Esri.ArcGISRuntime;

public enum LoadStatus
{
    NotLoaded,
    Loading,
    Loaded,
    FailedToLoad
}

public class LoadStatusEventArgs : EventArgs
{
    public LoadStatusEventArgs(LoadStatus status)
    {
        Status = status;
    }

    public LoadStatus Status { get; }
}
