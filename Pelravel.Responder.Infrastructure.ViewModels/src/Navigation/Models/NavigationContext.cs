/*
 * Wraps the region being navigated. Detecting a dialog is only a type test for
 * INavigatingDialogRegion, so IsInDialog and CloseNavigatingDialog both depend on the region's
 * type. A default struct has a null Region and counts as not in a dialog.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models
{
	/// <summary>
	/// Defines the context of the navigation a <see cref="IViewModel"/> request
	/// </summary>
	public struct NavigationContext : INavigationContext
    {
		/// <summary>
		/// Creates a new instance of <see cref="NavigationContext"/>
		/// </summary>
		/// <param name="region">The <see cref="IRegion"/> the navigation is happening in</param>
		public NavigationContext(IRegion region)
		{
			Region = region;
		}

		/// <summary>
		/// Gets the <see cref="IRegion"/> where the navigation is happening
		/// </summary>
		public IRegion Region { get; }

		/// <summary>
		/// Gets whether the navigation is happening within a Dialog
		/// </summary>
		public bool IsInDialog => Region is INavigatingDialogRegion;

		///<inheritdoc/>
		public void CloseNavigatingDialog()
		{
			// For an ordinary region or a null one, nothing happens and no exception is thrown.
			if (Region is INavigatingDialogRegion dialogRegion)
			{
				dialogRegion.Close();
			}
		}
	}
}
