/*
 * Event data that records which view model navigation left, which it entered, and the parameters
 * used. The two-argument constructor chains to the three-argument one with
 * NavigationParameters.Empty. Empty is one cached instance, so every event built that way shares
 * the same parameters object, and any entry written through one event's Parameters would show up
 * in all the others.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models
{
	/// <summary>
	/// Event argument class that encapsulate data for navigation regions.
	/// </summary>
	public class NavigationEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationEventArgs"/> class.
		/// </summary>
		/// <param name="navigationFrom">The view model that is being navigated from</param>
		/// <param name="navigationTo">The view model that is being navigated to</param>
		public NavigationEventArgs(IViewModel navigationFrom, IViewModel navigationTo)
			: this(navigationFrom, navigationTo, NavigationParameters.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationEventArgs"/> class.
		/// </summary>
		/// <param name="navigationFrom">The view model that is being navigated from</param>
		/// <param name="navigationTo">The view model that is being navigated to</param>
		/// <param name="parameters">The additional <see cref="NavigationParameters"/> to use</param>
		public NavigationEventArgs(IViewModel navigationFrom, IViewModel navigationTo, NavigationParameters parameters)
		{
			// Stored as given, with no null check, so both view model properties may be null.
			NavigationFrom = navigationFrom;
			NavigationTo = navigationTo;
			// Kept by reference, so this is the caller's object and not a copy.
			Parameters = parameters;
		}

		/// <summary>
		/// Gets the view model where navigation is going from
		/// </summary>
		public IViewModel NavigationFrom { get; }

		/// <summary>
		/// Gets the view model where navigation is going to
		/// </summary>
		public IViewModel NavigationTo { get; }

		/// <summary>
		/// Gets the parameters to use
		/// </summary>
		public NavigationParameters Parameters { get; }
	}
}
