/*
 * Keeps named navigation regions in a dictionary and raises RegionAdded and RegionRemoved as
 * entries change. Every public add method funnels into one generic helper and passes a factory for
 * its region kind: Region with options, MultiRegion or RetainingRegion. That factory is invoked
 * only when the name is free. Each operation runs inside a log scope tagged with the region name.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

using System;
using System.Collections.Generic;

using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

using Microsoft.Extensions.Logging;


/// <inheritdoc />
public class RegionCollection(
  IServiceProvider serviceProvider,
  ILogger<RegionCollection> logger
) : IRegionCollection {
  /// <summary>
  /// Keys use the default string comparer, so names are matched ordinally and case-sensitively.
  /// </summary>
  private readonly Dictionary<string, IRegion> _regions = [];
  private readonly IServiceProvider _serviceProvider = serviceProvider;
  private readonly ILogger<RegionCollection> _logger = logger;

  /// <inheritdoc />
  public event EventHandler<IRegion>? RegionAdded;
  /// <summary>
  /// Raised after the region is cleared and removed, so handlers can no longer look it up by name.
  /// </summary>
  public event EventHandler<IRegion>? RegionRemoved;

  /// <inheritdoc />
  public IRegion this[string regionName] => _regions[regionName];

  /// <inheritdoc />
  public IRegion AddRegionByName(string regionName) => 
    AddRegionByName(regionName, RegionCreationOptions.Default);

  /// <inheritdoc />
  public IRegion AddRegionByName(
    string regionName, RegionCreationOptions options
  ) => AddRegionByName(regionName, name => new Region(_serviceProvider, name, options));

  /// <inheritdoc />
  public IMultiRegion AddMultiRegionByName(string regionName) =>
    AddRegionByName(regionName, name => new MultiRegion(_serviceProvider, name));

  /// <inheritdoc />
  public IMultiRegion AddRetainingRegionByName(string regionName) =>
    AddRegionByName(regionName, name => new RetainingRegion(_serviceProvider, name));

  private T AddRegionByName<T>(string regionName, Func<string, T> createFunc)
    where T : IRegion {
    using var scope = _logger.NewScope(s => s.RegionName(regionName));
    
    _logger.LogDebug("Creating region named {regionName}", regionName);
    // A duplicate name keeps the existing region: the factory is not called, no event fires, and
    // only a warning is logged.
    if (!_regions.ContainsKey(regionName)) {
      var r = createFunc(regionName);

      _regions[regionName] = r;
      RegionAdded?.Invoke(this, r);
      _logger.LogDebug("A region named {regionName} added to collection", regionName);
    }
    else {
      _logger.LogWarning("A region named {regionName} already exists", regionName);
    }

    // On a duplicate name this cast applies to the region already stored. If that region does not
    // implement T, it throws InvalidCastException. For example, AddMultiRegionByName on a name
    // first added with AddRegionByName succeeds only if that Region is an IMultiRegion.
    return (T)_regions[regionName];
  }

  /// <inheritdoc />
  public void RemoveRegionByName(string regionName) {
    using var scope = _logger.NewScope(s => s.RegionName(regionName));
    
    _logger.LogDebug("Removing region named {regionName}", regionName);
    if (_regions.ContainsKey(regionName)) {
      var r = _regions[regionName];

      // Clearing happens before the entry is dropped and before RegionRemoved fires, so handlers
      // receive an already-cleared region.
      r.ClearRegion();

      _regions.Remove(regionName);
      RegionRemoved?.Invoke(this, r);
      _logger.LogDebug("A region named {regionName} removed from collection", regionName);
    }
    else {
      // Removing an unknown name is not an error; it only logs a warning.
      _logger.LogWarning("A region named {regionName} doesn't exist", regionName);
    }
  }

  /// <inheritdoc />
  public bool ContainsRegionByName(string regionName) {
    using var scope = _logger.NewScope(s => s.RegionName(regionName));
    
    _logger.LogDebug("Checking if region {regionName} exists", regionName);
    // Callers can use this before the indexer, which throws KeyNotFoundException for an unknown
    // name.
    return _regions.ContainsKey(regionName);
  }
}
