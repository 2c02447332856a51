/*
 * Exposes a Map's load status, retry and status-change event behind IMapLoader. The constructor
 * subscribes to the map and Dispose unsubscribes, so until disposal the map keeps this loader
 * reachable.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Resilience;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;

public class MapLoader : IMapLoader, IDisposable
{
    private readonly Map _map;

    public event EventHandler? LoadStatusChanged;

    public MapLoader(Map map)
    {
        _map = map;
        _map.LoadStatusChanged += MapOnLoadStatusChanged;
    }

    public LoadStatus LoadStatus => _map.LoadStatus;

    public Task RetryLoadAsync() => _map.RetryLoadAsync();

    private void MapOnLoadStatusChanged(object? sender, LoadStatusEventArgs e)
    {
        // The map's own sender and LoadStatusEventArgs pass through unchanged, so handlers receive
        // the map as sender, not this loader.
        LoadStatusChanged?.Invoke(sender, e);
    }

    public void Dispose()
    {
        _map.LoadStatusChanged -= MapOnLoadStatusChanged;
    }
}
