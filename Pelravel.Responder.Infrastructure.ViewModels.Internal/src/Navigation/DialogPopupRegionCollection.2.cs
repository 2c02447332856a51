/*
 * Keeps dialog regions in a dictionary keyed by name, creates them on demand and announces
 * additions and removals through events that other components subscribe to. Adding a name that
 * already exists returns the stored region and raises no event. Removing a region closes all its
 * dialogs before the region leaves the dictionary and before the removal event fires.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public class DialogPopupRegionCollection : IDialogPopupRegionCollection
    {
        private readonly Dictionary<string, IDialogRegion> _regions;
        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger<DialogPopupRegionCollection> _logger;

        public event EventHandler<IDialogRegion>? RegionAdded;

        public event EventHandler<IDialogRegion>? RegionRemoved;

        public DialogPopupRegionCollection(IServiceProvider serviceProvider, ILogger<DialogPopupRegionCollection> logger)
        {
            _serviceProvider = serviceProvider;
            _logger = logger;
            _regions = new Dictionary<string, IDialogRegion>();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that was never added or has been removed.
        /// </summary>
        public IDialogRegion this[string regionName] => _regions[regionName];

        public IDialogRegion AddRegionByName(string regionName)
        {
            // Log entries written during this call run inside a scope tagged with the region name.
            using var scope = _logger.NewScope(s => s.RegionName(regionName));
            _logger.LogDebug("Creating region named {regionName}", regionName);

            if (!_regions.ContainsKey(regionName))
            {
                // The new region is not given the name; the name exists only as the dictionary
                // key.
                var region = new DialogRegion(_serviceProvider);
                _regions[regionName] = region;
                RegionAdded?.Invoke(this, region);
                _logger.LogDebug("A region named {regionName} added to collection", regionName);
            }
            else
            {
                _logger.LogWarning("A region named {regionName} already exists", regionName);
            }

            // Returns the region stored under the name, whether it was just created or was already
            // present.
            return _regions[regionName];
        }
        public void RemoveRegionByName(string regionName)
        {
            using var scope = _logger.NewScope(s => s.RegionName(regionName));
            _logger.LogDebug("Removing region named {regionName}", regionName);
            if (_regions.ContainsKey(regionName))
            {
                var removedRegion = _regions[regionName];
                // Closing first means the dialogs are shut while the region is still listed and
                // its subscribers are still attached.
                removedRegion.CloseAll();
                _regions.Remove(regionName);
                RegionRemoved?.Invoke(this, removedRegion);
                _logger.LogDebug("A region named {regionName} removed from collection", regionName);
            }
            else
            {
                _logger.LogWarning("A region named {regionName} doesn't exist", regionName);
            }
        }
    }
}
