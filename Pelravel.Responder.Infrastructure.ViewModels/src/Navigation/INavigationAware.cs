using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    /// <summary>
    /// An interface to inform a <see cref="IViewModel"/> to be aware of navigation actions. 
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Test the navigation parameters to check if this navigation target can handle it
        /// </summary>
        /// <remarks>Allows one region host to host multiple view models that handle navigation</remarks>
        /// <param name="region">The <see cref="IRegion"/> that navigation is happening to</param>
        /// <param name="p">The <see cref="NavigationParameters"/> that would be be passed to <see cref="OnNavigatedTo"/></param>
        /// <returns>True if this <see cref="ViewModel"/> can handle the navigation, otherwise false</returns>
        /// <remarks>
        /// <para>For example, with a single page that performs searches, we want the page to be able to navigate to a different Search view</para>
        /// <para>when given the parameter, but also just update the tile or filter in the existing view when a different search term is specified.</para>
        /// </remarks>
        bool IsNavigationTarget(IRegion region, NavigationParameters p);

        /// <summary>
        /// Called immediately after navigation to the view model happens.
        /// </summary>
        /// <param name="region">The <see cref="IRegion"/> that navigation is happening to</param>
        /// <param name="p">The <see cref="NavigationParameters"/> to use when navigating</param>
        void OnNavigatedTo(IRegion region, NavigationParameters p);

        /// <summary>
        /// Called before navigation away from this view model to another happens
        /// </summary>
        /// <param name="region">The <see cref="IRegion"/> that navigation is happening in</param>
        void OnNavigatingFrom(IRegion region);

        /// <summary>
        /// Test whether this navigation is considered to be transient or not
        /// </summary>
        /// <param name="region">The <see cref="IRegion"/> that navigation is happening in</param>
        /// <returns>True if this navigation is transient, otherwise false</returns>
        bool IsNavigationTransient(IRegion region) => false;
    }
}
