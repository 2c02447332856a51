/*
 * Registry of navigation regions keyed by name, raising events as regions are added or removed.
 * AddRegionByName returns a plain IRegion, optionally built with RegionCreationOptions, while
 * AddMultiRegionByName and AddRetainingRegionByName return IMultiRegion instances.
 * ContainsRegionByName lets callers test a name before using the indexer.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface IRegionCollection
    {
        event EventHandler<IRegion> RegionAdded;
        event EventHandler<IRegion> RegionRemoved;

        IRegion this[string regionName] { get; }

        IRegion AddRegionByName(string regionName);
        IRegion AddRegionByName(string regionName, RegionCreationOptions options);
        IMultiRegion AddMultiRegionByName(string regionName);
        IMultiRegion AddRetainingRegionByName(string regionName);

        void RemoveRegionByName(string regionName);
        bool ContainsRegionByName(string regionName);
    }

    /// <summary>
    /// Well-known region names to pass as keys to the registry above; each value is the same text
    /// as its identifier.
    /// </summary>
    public static class MainRegionNames
    {
        public const string RootRegion = "RootRegion";

        public const string MainRegion = "MainRegion";
        public const string BottomBarRegion = "BottomBarRegion";
        public const string WizardDialogRegion = "WizardDialogRegion";
    }
}
