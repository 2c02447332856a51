/*
 * Holds two flags for a region the navigation service creates. They are set once by the
 * constructor and only have getters, so they cannot change afterwards. Default records navigations
 * in the Journal and leaves auto-clear off, and each read of Default builds a new instance.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    /// <summary>
    /// Defines options for when the NavigationService creates a new <see cref="IRegion"/>
    /// </summary>
    public class RegionCreationOptions
    {
        /// <summary>
        /// Gets whether to record the navigations for the created <see cref="IRegion"/> in the Journal
        /// </summary>
        public bool RecordJournal { get; }

        /// <summary>
        /// Gets whether navigations in the created <see cref="IRegion"/> should automatically clear the content
        /// if there is no <see cref="INavigationAware"/> or they return false for not a transient navigation.
        /// </summary>
        /// <remarks>This should be off for Regions that are correctly handling View Models</remarks>
        public bool AutoClearRegion { get; }

        /// <summary>
        /// Creates a new instance of <see cref="RegionCreationOptions"/>
        /// </summary>
        /// <param name="recordJournal">Whether to record the navigations for the created <see cref="IRegion"/> in the Journal</param>
        /// <param name="autoClearRegion">
        /// Whether navigations in the created <see cref="IRegion"/> should automatically clear the content
        /// if there is no <see cref="INavigationAware"/> or they return false for not a transient navigation.
        /// </param>
        public RegionCreationOptions(bool recordJournal, bool autoClearRegion)
        {
			// Copied straight from the argument; nothing is derived from the other flag.
			RecordJournal = recordJournal;
            // Is independent of recordJournal, so all four combinations are allowed, for example
            // (false, true) for a region that is cleared but not journaled.
            AutoClearRegion = autoClearRegion;
        }

		/// <summary>
		/// Gets a default instance of <see cref="RegionCreationOptions"/>
		/// </summary>
		public static RegionCreationOptions Default => new RegionCreationOptions(true, false);
	}
}
