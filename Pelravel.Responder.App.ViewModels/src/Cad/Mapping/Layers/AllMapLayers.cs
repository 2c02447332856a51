/*
 * Acts as a single root group that wraps the given layers and is labelled with the map details
 * text. It reports itself visible, opaque and supported, with no scale limits, legend or backing
 * GroupLayer, and with Independent group visibility.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers
{
   public class AllMapLayers : IMapGroupLayer
   {
      private IEnumerable<IMapLayer> _allLayers;
      public AllMapLayers(IEnumerable<IMapLayer> allLayers)
      {
         _allLayers = allLayers;
         IsVisible = true;
      }

      /// <summary>
      /// Always reports this node as less than any other layer, so it sorts first.
      /// </summary>
      public int CompareTo(IMapLayer other) => -1;

      public IEnumerable<IMapLayer> Layers => _allLayers;
      public string Id => "AllLayers";
      public string Name => Resources.Map_MapDetails;
      public string Label => Resources.Map_MapDetails;
      public bool IsVisible { get; private set; }
      public double Order => -1;
      public bool IsSupported => true;
      public double Opacity => 1;
      public double? MaxScale => null;
      public double? MinScale => null;
      public bool HasLegendInfo => false;
      public GroupLayer ArcGisLayer => null;
      public MapGroupVisibility GroupVisibility => MapGroupVisibility.Independent;
   }
}
