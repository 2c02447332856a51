/*
 * Captures a navigation request so that it can run later, after a dialog exists to host it. The
 * abstract base stores the UI context, the region name and the parameters. The generic subclass
 * remembers the target view model type T, which lets NavigationDialogViewModel start the
 * navigation through the untyped base without knowing T. The order is: NavigateInDialog creates
 * the object, the dialog's OnShown reads it through the base type, adds the dialog info to its
 * parameters, registers the region, and only then calls ExecuteNavigationAsync.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog
{
	/// <summary>
	/// Container class for parameters needed to perform navigation in a new window.
	/// </summary>
	public class NavigationDialogParameter<T> : NavigationDialogParameter 
		where T : IViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationDialogParameter{T}"/> class.
		/// </summary>
		/// <param name="uiContext">The <see cref="IUiContext"/> to use</param>
		/// <param name="regionName">The <see cref="IRegion.Name"/> of the <see cref="IRegion"/> navigation target</param>
		/// <param name="navigationParameters">A dictionary of navigation parameters</param>
		public NavigationDialogParameter(IUiContext uiContext, string regionName, NavigationParameters navigationParameters)
			: base(uiContext, regionName, navigationParameters)
		{
		}

		///<inheritdoc/>
		public override async Task ExecuteNavigationAsync()
		{
			// Navigates by region name through the navigation service, so a region with that name
			// must already be registered when this runs. OnShown adds the region before calling
			// it.
			await UiContext.NavigationService.NavigateAsync<T>(RegionName, NavigationParameters);
		}
	}

	/// <summary>
	/// Container class for parameters needed to perform navigation in a new window.
	/// </summary>
	public abstract class NavigationDialogParameter
	{
		///<summary>
		///The Pelravel.Responder.Infrastructure.ViewModels.Context.IUiContext to use
		///</summary>
		protected readonly IUiContext UiContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationDialogParameter"/> class.
		/// </summary>
		/// <param name="uiContext">The <see cref="IUiContext"/> to use</param>
		/// <param name="regionName">The <see cref="IRegion.Name"/> of the <see cref="IRegion"/> navigation target</param>
		/// <param name="navigationParameters">A dictionary of navigation parameters</param>
		protected NavigationDialogParameter(IUiContext uiContext, string regionName, NavigationParameters navigationParameters)
		{
			// The context is kept so its navigation service can be used later, when
			// ExecuteNavigationAsync runs, not at construction.
			UiContext = uiContext;
			RegionName = regionName;
			// The reference is kept, not copied, so entries added later, such as
			// NavigationDialogInfo in OnShown, reach the target view model.
			NavigationParameters = navigationParameters;
		}

		/// <summary>
		/// The <see cref="IRegion.Name"/> of the <see cref="IRegion"/> navigation target.
		/// </summary>
		public string RegionName { get; }

		/// <summary>
		/// The <see cref="NavigationParameters"/> to use when processing the navigation.
		/// </summary>
		public NavigationParameters NavigationParameters { get; }

		/// <summary>
		/// Executes the navigation for the child window
		/// </summary>
		public abstract Task ExecuteNavigationAsync();
	}
}
