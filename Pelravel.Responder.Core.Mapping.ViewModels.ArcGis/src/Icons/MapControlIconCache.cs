/*
 * Turns a map item's icon definition into an ArcGIS symbol and keeps each built symbol in a
 * thread-safe dictionary, so later requests reuse it. GetIcon picks the builder by the
 * definition's runtime type. Pipeline icons are keyed by definition and selected state, and cobalt
 * icons by definition alone. Any failure is logged and gives a null symbol.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using Esri.ArcGISRuntime.Symbology;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Icons;

/// <summary>
/// Caches icons for map items to the map to improve performance
/// </summary>
/// <param name="logger"></param>
public class MapControlIconCache(ILogger logger) : IMapControlIconCacheInternal
{
    /// <summary>
    /// Keys are the int results of HashCode.Combine, boxed as object. Entries are only ever added,
    /// so the cache grows by one symbol for each distinct key.
    /// </summary>
    private readonly ConcurrentDictionary<object, Symbol> _iconCache = new();

    /// <summary>
    /// Gets the resolved symbol cache for the given map item and selected state
    /// </summary>
    /// <param name="mapItem"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public Symbol? GetIcon(IMapGraphicInternal mapItem)
    {
        try
        {
            // An unknown definition type throws here, and the catch below turns that into a logged
            // error and a null result.
            return mapItem.IconDefinition switch
            {
                PipelineMapIconDefinition pipelineIconDef => GetPipelineIcon(pipelineIconDef, mapItem.IsSelected),
                CobaltMapIconDefinition cobaltIconDef => GetCobaltIcon(cobaltIconDef),
                _ => throw new ArgumentException("Unexpected icon definition"),
            };
        }
        catch(Exception exception)
        {
            logger.LogError(exception, "Error getting icon for map item.");
            return null;
        }
    }

    /// <summary>
    /// Returns the icon for the given cobalt map item definition, using cache if already created
    /// </summary>
    /// <param name="def"></param>
    /// <returns></returns>
    private Symbol GetCobaltIcon(CobaltMapIconDefinition def)
    {
        // Combining a single hash only re-mixes it, so definitions with equal hash codes share one
        // cached symbol.
        var key = HashCode.Combine(def.GetHashCode());
        return _iconCache.GetOrAdd(key, _ => MapIconSymbolProducer.ToIconSymbol(def, false, new Size(def.IconSize, def.IconSize)));
    }

    /// <summary>
    /// Returns the icon for the given pipeline map item definition, using cache if already created
    /// </summary>
    /// <param name="def"></param>
    /// <param name="isSelected"></param>
    /// <returns></returns>
    private Symbol GetPipelineIcon(PipelineMapIconDefinition def, bool isSelected)
    {
        // Selected and unselected states of one definition get different keys, so each state's
        // symbol is built once and cached separately.
        var key = HashCode.Combine(def.GetHashCode(), isSelected);
        // With ConcurrentDictionary.GetOrAdd, the factory may run more than once under concurrent
        // calls, but only one result is stored and returned.
        return _iconCache.GetOrAdd(key, _ => MapIconSymbolProducer.ToIconSymbol(def, isSelected, new Size(def.IconSize, def.IconSize)));
    }
}
