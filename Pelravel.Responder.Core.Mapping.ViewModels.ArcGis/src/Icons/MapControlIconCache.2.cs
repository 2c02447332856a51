/*
 * Builds ArcGIS symbols for map graphics and caches the icon part in a concurrent dictionary keyed
 * by a hash of the icon definition combined with a flag. GetIcon picks the path by definition
 * type. Cobalt definitions get one fixed 48x48 icon. Pipeline definitions get a larger icon when
 * the graphic is selected, stacked with a text label whenever the label producer returns one.
 */
using Esri.ArcGISRuntime.Symbology;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using System;
using System.Collections.Concurrent;
using System.Windows;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons
{
	public class MapControlIconCache
	{
		private readonly ILogger _logger;
		private readonly ConcurrentDictionary<object, Symbol> _iconCache;

		public MapControlIconCache(ILogger logger)
		{
			_logger = logger;
			_iconCache = new ConcurrentDictionary<object, Symbol>();
		}

		public Symbol GetIcon(MapGraphic mapItem)
		{
			return mapItem.IconDefinition switch
			{
				PipelineMapIconDefinition _ => GetPipelineIcon(mapItem),
				CobaltMapIconDefinition cobaltDef => GetCobaltIcon(cobaltDef),
				_ => throw new ArgumentException("Unexpected icon definition"),
			};
		}

		private Symbol GetCobaltIcon(CobaltMapIconDefinition def)
		{
			// The key always uses true, the same flag used for selected pipeline icons.
			// Definitions with equal hash codes share one cached Symbol.
			var defHashCode = HashCode.Combine(def.GetHashCode(), true);
			return _iconCache.GetOrAdd(defHashCode, _ => def.ToIconSymbol(true, new Size(48, 48), 0, 24, _logger));
		}

		private Symbol GetPipelineIcon(MapGraphic mapItem)
		{
			var isSelected = mapItem.IsSelected;
			var def = mapItem.IconDefinition;
			var defHashCode = HashCode.Combine(def.GetHashCode(), isSelected);
			Symbol iconSymbol;
			Symbol labelSymbol;
			if (isSelected)
			{
				// Selected icons are 68 by 80.75 with a y offset of 40.375, which is half that
				// height.
				iconSymbol = _iconCache.GetOrAdd(
					key: defHashCode,
					_ => def.ToIconSymbol(
						isSelected: true,
						size: new Size(68, 80.75),
						xOffset: 0,
						yOffset: 40.375,
						logger: _logger
					)
				);
				// Label symbols are built on every call and never cached; only the icon is cached.
				labelSymbol = MapIconSymbolProducer.CreateTextSymbol(mapItem.Label, 94.9375);
			}
			else
			{
				iconSymbol = _iconCache.GetOrAdd(
					key: defHashCode,
					valueFactory: _ => def.ToIconSymbol(
						isSelected: false,
						size: new Size(48, 48),
						xOffset: 0,
						yOffset: 0,
						logger: _logger
					)
				);
				labelSymbol = MapIconSymbolProducer.CreateTextSymbol(mapItem.Label, 42);
			}

			if (labelSymbol == null)
			{
				return iconSymbol;
			}

			return new CompositeSymbol(new[]
			{
				iconSymbol,
				labelSymbol,
			});
		}
	}
}
