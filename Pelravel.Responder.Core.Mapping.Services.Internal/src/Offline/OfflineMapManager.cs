/*
 * Finds, opens and holds the session's offline mobile map package, and exposes the map wrapper and
 * geocoder built from it. LoadProvisioningAwareAsync reads the agency spec and returns early
 * unless layers, basemap or a package routing source call for offline data. Otherwise it picks a
 * package file, builds LoadedMap from the package's first map and builds Geocoder from its
 * locator. MapLoaded fires only after LoadedMap is set. Unload clears both and closes the package,
 * and every load or unload error is logged rather than thrown.
 */
using System.IO;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineMapManager(
    ILogger<OfflineMapManager> logger,
    ISpecService specService
) : IOfflineMapManager,
    ISessionAware
{
    public IOfflineMap? LoadedMap { get; private set; }
    public IOfflineMapGeocoder? Geocoder { get; private set; }

    public event EventHandler? MapLoaded;


    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        try
        {
            var spec = await specService.GetSpecAsync(token);
            var mmpk = spec.Gis.MobileMapPackage;

            // Any one of the three flags is enough. With none set, nothing is loaded and LoadedMap
            // keeps its current value.
            var expectOfflineData = mmpk.UseLayers || mmpk.UseBaseMap || spec.HasMobileMapPackageRoutingSource();

            if (!expectOfflineData)
            {
                return;
            }

            logger.LogInformation("Loading offline map pack");


            var packagePath = GetPackagePath(mmpk);
            if (packagePath != null)
            {
                logger.LogInformation("Map pack found {name}", packagePath);
                // The opened package is kept so that Unload can close it later.
                _loadedPackage = await MobileMapPackage.OpenAsync(packagePath);

                // A package with no maps leaves LoadedMap unset and raises no MapLoaded event, but
                // its locator can still produce a Geocoder.
                if (_loadedPackage.Maps.Count > 0)
                {
                    LoadedMap = await OfflineMap.CreateOfflineMapAsync(_loadedPackage.Maps[0]);
                    MapLoaded?.Invoke(this, EventArgs.Empty);
                }


                if (_loadedPackage.LocatorTask != null)
                {
                    Geocoder = new OfflineMapGeocoder(_loadedPackage.LocatorTask);
                }
            }
            else
            {
                logger.LogInformation("Offline map pack not found");
            }
        }
        catch (Exception e)
        {
            // A missing directory, an unreadable package or a failed layer conversion all end
            // here. Properties set before the failure keep their values.
            logger.LogError(e, "Error loading offline map pack");
        }
    }

    public bool HasValidMapForRouting()
    {
        return LoadedMap?.NetworkDataset != null;
    }


    public void Unload()
    {
        LoadedMap = null;
        Geocoder = null;
        CleanupLoadedMapPack();
    }

    private string? GetPackagePath(Pelravel.Responder.Core.Configuration.Models.Agency.GisData.MobileMapPackage mobileMapPackage)
    {
        var directory = mobileMapPackage.WindowsPackagesDirectory;
        // Only .mmpk files directly inside the configured directory are considered; subdirectories
        // are not searched.
        var packages = Directory.EnumerateFiles(directory, MapPackExtensionWildcard).ToList();

        if (packages.Count == 0)
        {
            logger.LogWarning("No map pack files found in {directory}", directory);
            return null;
        }

        var preferredPackage = mobileMapPackage.PreferredPackage;
        if (!string.IsNullOrEmpty(preferredPackage))
        {
            // Matching uses the file name only and is case-sensitive, so a preferred name of
            // City.mmpk does not match city.mmpk.
            var packagePath =
                packages.FirstOrDefault(x => Path.GetFileName(x).Equals(preferredPackage));
            if (packagePath != null)
            {
                logger.LogInformation("Found preferred mobile map package {name}", preferredPackage);
                return packagePath;
            }

            logger.LogWarning("Failed to find preferred mobile map package {name}", preferredPackage);
        }

        // Without a matching preferred name, the first file returned by the enumeration is used,
        // in whatever order the file system gives.
        var defaultPackage = packages[0];
        logger.LogInformation("Using default map package {name}", defaultPackage);
        return defaultPackage;
    }


    private void CleanupLoadedMapPack()
    {
        try
        {
            _loadedPackage?.Close();
            logger.LogInformation("Offline map package unloaded");
        }
        catch (Exception e)
        {
            logger.LogError(e, "Error un-loading offline map pack");
        }
    }

    private const string MapPackExtensionWildcard = "*.mmpk";
    private MobileMapPackage? _loadedPackage;
}
