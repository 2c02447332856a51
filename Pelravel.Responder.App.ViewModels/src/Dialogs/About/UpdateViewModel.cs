using System;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Util.Attribute;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Environment = System.Environment;

namespace Pelravel.Responder.App.ViewModels.Dialogs.About;

public class UpdateViewModel : ViewModelNavigationBase
{
	private readonly IApplicationInfo _applicationInfo;
	private readonly ISpecService _specService;

	public IAppUpdateViewModel AppUpdateViewModel { get; }

	public UpdateViewModel(IAppUpdateViewModel appUpdateViewModel, IApplicationInfo applicationInfo, ISpecService specService)
	{
		_applicationInfo = applicationInfo;
		_specService = specService;
		AppUpdateViewModel = appUpdateViewModel;
	}

	public string Title => _applicationInfo.DisplayName;

	public string ApplicationVersion =>
		string.Format(Properties.Resources.App_AboutApplicationVersionDisplayFormat, _applicationInfo.Version, _applicationInfo?.ReleaseChannel);

	public string AgencySpecVersion =>
		string.Format(Properties.Resources.App_AboutSpecVersionDisplayFormat, _specService.AvailableSpec?.PackageInfo?.Version);

	/// <summary>
	/// The year comes from the build date attribute; when no build date is available, the null year
	/// is formatted as empty text.
	/// </summary>
	public string CopyrightNotice => string.Format(Properties.Resources.App_AboutCopyright, BuildDateTimeAttribute.GetBuildDate()?.Year);
	private string _lastCheckError;
	public string LastCheckError
	{
		get => _lastCheckError;
		private set
		{
			SetProperty(ref _lastCheckError, value);
			// IsUpdateInValidState is computed from this message, so bindings must be notified
			// that it changed as well.
			RaisePropertyChanged(nameof(IsUpdateInValidState));
		}
	}

	public bool IsUpdateInValidState => !AppUpdateViewModel.IsChecking && string.IsNullOrWhiteSpace(LastCheckError);

	private void AppUpdateViewModelOnStateChanged(object sender, EventArgs e)
	{
		// An error status takes precedence over offline; any other status, including a null
		// Status, clears the message.
		if (AppUpdateViewModel.Status?.HasError == true)
		{
			LastCheckError = Properties.Resources.App_AboutUpdateCheckError;
		}
		else if (AppUpdateViewModel.Status?.IsOffline == true)
		{
			LastCheckError = Properties.Resources.App_AboutUpdateCheckOffline;
		}
		else
		{
			LastCheckError = null;
		}

		RaisePropertyChanged(nameof(IsUpdateInValidState));
	}

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);
		// The handler stays attached only until OnNavigatingFrom removes it.
		AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
	}

	public override void OnNavigatingFrom(IRegion region)
	{
		base.OnNavigatingFrom(region);
		AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
	}
}
