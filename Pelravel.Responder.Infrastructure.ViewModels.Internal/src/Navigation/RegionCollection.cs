/*
 * Keeps the app's regions by name and builds each kind on request. Every Add method goes through
 * one generic helper. The helper creates a region only when the name is free, stores it and raises
 * RegionAdded. It then returns whatever is stored under that name, cast to the requested type.
 * Removal clears the region before dropping it and raising RegionRemoved. None of these members
 * take a lock.
 */
#region Using Directives

using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class RegionCollection : IRegionCollection
{
    #region Fields and Autoproperties

    /// <summary>
    /// Uses the default string comparer, so names are matched case-sensitively: "Main" and "main"
    /// are two regions.
    /// </summary>
    private readonly Dictionary<string, IRegion> _regions;
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<RegionCollection> _logger;

    #endregion

    #region Constructors

    public RegionCollection(IServiceProvider serviceProvider, ILogger<RegionCollection> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
        _regions = [];
    }

    #endregion

    #region IRegionCollection Members

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name; TryGetRegionByName returns false instead.
    /// </summary>
    public IRegion this[string regionName] => _regions[regionName];

    /// <summary>
    /// A live view of the dictionary's values, so it changes as regions are added or removed.
    /// </summary>
    public IEnumerable<IRegion> Regions => _regions.Values;

    public event EventHandler<IRegion>? RegionAdded;
    public event EventHandler<IRegion>? RegionRemoved;

    public IRegion AddRegionByName(string regionName)
    {
        return AddRegionByName(regionName, RegionCreationOptions.Default);
    }

    public IRegion AddRegionByName(string regionName, RegionCreationOptions options)
    {
        return AddRegionByName(regionName, name => new Region(_serviceProvider, name, options));
    }

    public IMultiRegion AddMultiRegionByName(string regionName)
    {
        return AddRegionByName(regionName, name => new MultiRegion(_serviceProvider, name));
    }

    public IMultiRegion AddRetainingRegionByName(string regionName)
    {
        return AddRegionByName(regionName, name => new RetainingRegion(_serviceProvider, name));
    }

    public INavigatingDialogRegion AddNavigationDialogRegion(string regionName, IDialog parent)
    {
        return AddRegionByName(
            regionName,
            name => new NavigatingDialogRegion(parent, _serviceProvider, name));
    }

    /// <summary>
    /// The factory is only invoked when the name is free, so a duplicate request builds nothing.
    /// </summary>
    private T AddRegionByName<T>(string regionName, Func<string, T> createFunc) where T : IRegion
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));

        _logger.LogDebug("Creating region named {regionName}", regionName);

        if (!_regions.ContainsKey(regionName))
        {
            var region = createFunc(regionName);
            // Stored before RegionAdded is raised, so handlers can already look the region up by
            // name.
            _regions[regionName] = region;

            RegionAdded?.Invoke(this, region);

            _logger.LogDebug("A region named {regionName} added to collection", regionName);
        }
        else
            _logger.LogWarning("A region named {regionName} already exists", regionName);

        // When the region already stored under the name does not implement the requested
        // interface, this cast throws InvalidCastException.
        return (T)_regions[regionName];
    }

    public void RemoveRegionByName(string regionName)
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));

        _logger.LogDebug("Removing region named {regionName}", regionName);

        if (_regions.ContainsKey(regionName))
        {
            var region = _regions[regionName];
            // Cleared first, so its view models get their leave and destroy calls before the
            // region leaves the collection.
            region.ClearRegion();
            _regions.Remove(regionName);

            RegionRemoved?.Invoke(this, region);

            _logger.LogDebug("A region named {regionName} removed from collection", regionName);
        }
        else
            _logger.LogWarning("A region named {regionName} doesn't exist", regionName);
    }

    public bool ContainsRegionByName(string regionName)
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));

        _logger.LogDebug("Checking if region {regionName} exists", regionName);

        return _regions.ContainsKey(regionName);
    }

    /// <summary>
    /// On false, region is null.
    /// </summary>
    public bool TryGetRegionByName(string regionName, out IRegion? region)
    {
        using var scope = _logger.NewScope(s => s.RegionName(regionName));

        _logger.LogDebug("Trying to get {regionName}", regionName);

        if (_regions.TryGetValue(regionName, out region))
        {
            _logger.LogDebug("Region {regionName} found", regionName);
            return true;
        }

        _logger.LogWarning("Region {regionName} doesn't exist", regionName);
        return false;
    }
    #endregion
}
