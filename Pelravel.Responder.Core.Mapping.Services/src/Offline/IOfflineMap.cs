/*
 * One map of the loaded offline map package, as the program's basemaps and layers, with the
 * package's road network for offline routing (null when it has none).
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Layers;

namespace Pelravel.Responder.Core.Mapping.Services.Offline
{
    public interface IOfflineMap
    {
        IReadOnlyCollection<IBasemap> Basemaps { get; }

        IReadOnlyCollection<IMapLayer> Layers { get; }

        TransportationNetworkDataset NetworkDataset { get; }
    }
}
