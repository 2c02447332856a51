/*
 * Keeps dialog regions keyed by name, creating a DialogRegion with the shared service provider on
 * demand, and raises RegionAdded and RegionRemoved. Each operation opens a logging scope carrying
 * the region name. Adding a name that exists returns the existing region, and removing an unknown
 * name does nothing; both cases log a warning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class DialogPopupRegionCollection : IDialogPopupRegionCollection
{
    /// <summary>
    /// This uses the default comparer, which is ordinal and case-sensitive, so "Main" and "main"
    /// are separate regions.
    /// </summary>
    private readonly Dictionary<string, IDialogRegion> _regions;
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<DialogPopupRegionCollection> _logger;

    public event EventHandler<IDialogRegion> RegionAdded;
    public event EventHandler<IDialogRegion> RegionRemoved;

    public DialogPopupRegionCollection( IServiceProvider serviceProvider, ILogger<DialogPopupRegionCollection> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _regions = new Dictionary<string, IDialogRegion>();
    }

    /// <summary>
    /// Dictionary's indexer throws KeyNotFoundException for an unknown name, unlike
    /// AddRegionByName.
    /// </summary>
    public IDialogRegion this[string regionName] => _regions[regionName];

    public IDialogRegion AddRegionByName(string regionName)
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));
        _logger.LogDebug("Creating region named {regionName}", regionName);
        
        // For an existing name, no new region is created and RegionAdded is not raised.
        if (!_regions.ContainsKey(regionName))
        {
            var region = new DialogRegion(_serviceProvider);
            _regions[regionName] = region;
            // The event is raised after the region is stored, so handlers can already find it
            // through the indexer.
            RegionAdded?.Invoke(this, region);
            _logger.LogDebug("A region named {regionName} added to collection", regionName);

            return _regions[regionName];
        }

        _logger.LogWarning("A region named {regionName} already exists", regionName);

        return _regions[regionName];
    }

    public void RemoveRegionByName(string regionName)
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));
        
        _logger.LogDebug("Removing region named {regionName}", regionName);

        if (_regions.ContainsKey(regionName))
        {
            var region = _regions[regionName];

            // The region is closed before it leaves the dictionary and before RegionRemoved fires,
            // so handlers receive a region that is already closed and no longer listed.
            region.CloseAll();
            
            _regions.Remove(regionName);
            RegionRemoved?.Invoke(this, region);
            
            _logger.LogDebug("A region named {regionName} removed from collection", regionName);

            return;
        }
        
        _logger.LogWarning("A region named {regionName} doesn't exist", regionName);

    }
}
