/*
 * Adapts the Map's load state to IMapLoader: LoadStatus and RetryLoadAsync go straight to the map,
 * and its LoadStatusChanged event is re-raised until Destroy unsubscribes.
 */
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

public class MapLoader : IMapLoader, IDestructible
{
    private readonly Esri.ArcGISRuntime.Mapping.Map _map;
    
    public MapLoader(Esri.ArcGISRuntime.Mapping.Map map)
    {
        _map = map;

        _map.LoadStatusChanged += MapOnLoadStatusChanged;
    }

    public LoadStatus LoadStatus => _map.LoadStatus;
    public event EventHandler LoadStatusChanged;

    public Task RetryLoadAsync()
    {
        return _map.RetryLoadAsync();
    }
    
    private void MapOnLoadStatusChanged(object sender, LoadStatusEventArgs e)
    {
        // The Map stays the sender and the original LoadStatusEventArgs are passed on, not this
        // loader.
        LoadStatusChanged?.Invoke(sender, e);
    }

    public void Destroy()
    {
        _map.LoadStatusChanged -= MapOnLoadStatusChanged;
    }
}
