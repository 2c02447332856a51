/*
 * Builds the About dialog's detail sections (application, user, agency, configuration, device and
 * location) as labelled display fields, and exposes commands to open the bundled notices, open the
 * privacy page, copy every section to the clipboard and manage location access. The sections come
 * from lazy iterators, so every enumeration of DetailSections reads the services' current values.
 * The constructor builds them once and subscribes to the location service's StatusChanged event,
 * and each status change rebuilds them through the UI context's dispatch service. The OS location
 * field carries two command buttons, one of which is disabled while a refresh is in progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Attribute;
using Pelravel.Responder.Infrastructure.Util.Browser;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Windows.System.Profile.SystemManufacturers;
using Environment = System.Environment;
using IUser = Pelravel.Responder.Infrastructure.Identity.User.IUser;
using Resources = Pelravel.Responder.App.ViewModels.Properties.Resources;
using ResourcesInfrastructure = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Dialogs.About;

[SuppressMessage("Style", "IDE0130:Namespace does not match folder structure", Justification = "Common Exception")]
public class MoreDetailsViewModel : ViewModelNavigationBase
{
	/// <summary>
	/// Both notice paths are relative to the executing assembly's directory and are resolved by
	/// OpenEmbedded.
	/// </summary>
	private const string DependenciesPath = "HtmlNotices/deps.html";
	private const string EULAPath = "HtmlNotices/eula.html";
	private const string PrivacyNoticeUrl = "https://privacy.vendor.example/privacy";
	/// <summary>
	/// Launched by GoToLocationSettingsAsync; a failed launch shows an error toast instead.
	/// </summary>
	private const string LocationSettingsUri = "ms-settings:privacy-location";
	private readonly ISpecService _specService;
	private readonly IApplicationInfo _applicationInfo;
	private readonly IHostEnvironment _hostEnvironment;
	private readonly IIdentitySource _identity;
	private readonly IDeviceService _deviceService;
	private readonly IUiContext _uiContext;
	private readonly IAppUpdateViewModel _appUpdateViewModel;
	private readonly ISerialNumbersService _serialNumbersService;
	private readonly ICultureService _cultureService;
	private readonly IAvailableAgenciesService _availableAgenciesService;
	private readonly ILocationService _locationService;
	private readonly ICadProvisioningService _provisioningService;

	private ICommand _showEULA;
	private ICommand _showDependencies;
	private ICommand _showPrivacy;
	private ICommand _copyInformationCommand;
	private ICommand _goToLocationSettingsCommand;
	private AsyncActionCommand _refreshLocationAccessCommand;
	private bool _refreshing;
	private IEnumerable<DisplayFieldCollection> _detailSections;
	/// <summary>
	/// Each command is created on first read and then reused, so bindings and the location field
	/// buttons share one instance per view model.
	/// </summary>
	public ICommand ShowEULACommand => _showEULA ??= new ActionCommand(ShowEULA);
	public ICommand ShowDependenciesCommand => _showDependencies ??= new ActionCommand(ShowDependencies);
	public ICommand ShowPrivacyCommand => _showPrivacy ??= new ActionCommand(ShowPrivacy);
	public ICommand CopyInformationCommand => _copyInformationCommand ??= new ActionCommand(CopyInformation);
	private ICommand GoToLocationSettingsCommand => _goToLocationSettingsCommand ??= new AsyncActionCommand(GoToLocationSettingsAsync);

	/// <summary>
	/// Can execute only while Refreshing is false, which keeps a second refresh from starting while
	/// one is awaited.
	/// </summary>
	private AsyncActionCommand RefreshLocationAccessCommand =>
		_refreshLocationAccessCommand ??= new AsyncActionCommand(RefreshLocationAccessAsync, () => !Refreshing);

	private bool Refreshing
	{
		get => _refreshing;
		set
		{
			// CanExecuteChanged is raised only when the value actually changes, so setting the
			// same value twice does not re-query the command.
			if (SetProperty(ref _refreshing, value))
			{
				RefreshLocationAccessCommand.RaiseCanExecuteChanged();
			}
		}
	}

	public IEnumerable<DisplayFieldCollection> DetailSections
	{
		get => _detailSections;
		private set => SetProperty(ref _detailSections, value);
	}

	public MoreDetailsViewModel(
		ISpecService specService,
		IApplicationInfo applicationInfo,
		IHostEnvironment hostEnvironment,
		IIdentitySource identity,
		IDeviceService deviceService,
		IUiContext uiContext,
		IAppUpdateViewModel appUpdateViewModel,
		ISerialNumbersService serialNumbersService,
		ICultureService cultureService,
		IAvailableAgenciesService availableAgenciesService,
		ILocationService locationService,
		ICadProvisioningService provisioningService)
	{
		_specService = specService;
		_applicationInfo = applicationInfo;
		_hostEnvironment = hostEnvironment;
		_identity = identity;
		_deviceService = deviceService;
		_uiContext = uiContext;
		_appUpdateViewModel = appUpdateViewModel;
		_serialNumbersService = serialNumbersService;
		_cultureService = cultureService;
		_availableAgenciesService = availableAgenciesService;
		_locationService = locationService;
		_provisioningService = provisioningService;
		_locationService.StatusChanged += OnLocationStatusChanged;
		// The sections must exist before the view binds, and later status changes rebuild them
		// through OnLocationStatusChanged.
		RefreshContent();
	}

	private void OnLocationStatusChanged(object sender, bool isAvailable)
	{
		// The isAvailable argument is ignored, because the whole section set is regenerated and
		// re-read from the location service.
		_uiContext.DispatchService.InvokeAsync(RefreshContent);
	}

	private void RefreshContent()
	{
		// GenerateSections returns a new iterator on each call, so the property gets a new value
		// and the view re-reads every section.
		DetailSections = GenerateSections();
	}

	/// <summary>
	/// Deferred by yield, so every enumeration of DetailSections, whether by the view or by
	/// CopyInformation, builds new section objects from the current service state.
	/// </summary>
	private IEnumerable<DisplayFieldCollection> GenerateSections()
	{
		yield return new DisplayFieldCollection(Resources.App_AboutApplicationDetailsHeader, GenerateApplicationDetails(), true);
		yield return new DisplayFieldCollection(Resources.App_AboutUserDetailsHeader, GenerateUserDetails(), true);
		yield return new DisplayFieldCollection(Resources.App_AboutAgencyDetailsHeader, GenerateAgencyDetails(), true);
		yield return new DisplayFieldCollection(Resources.App_AboutConfigurationDetailsHeader, GenerateConfigurationDetails(), true);
		yield return new DisplayFieldCollection(Resources.App_AboutDeviceDetailsHeader, GenerateDeviceDetails(), true);
		yield return new DisplayFieldCollection(Resources.App_AboutLocationServices, GenerateLocationDetails(), true);
	}

	private IEnumerable<DisplayFieldViewModel> GenerateApplicationDetails()
	{
		yield return new DisplayFieldViewModel(Resources.App_AboutVersion, _applicationInfo?.Version);
		// Falls back to an empty string when the build date has no display value.
		yield return new DisplayFieldViewModel(Resources.App_AboutBuildDate, BuildDateTimeAttribute.GetBuildDate().ToDateDisplayValue() ?? string.Empty);
		yield return new DisplayFieldViewModel(Resources.App_AboutReleaseChannel, _applicationInfo?.ReleaseChannel);
		yield return new DisplayFieldViewModel(Resources.App_AboutEnviroment, _hostEnvironment?.EnvironmentName);
		yield return new DisplayFieldViewModel(Resources.App_AboutUpdateAppInstallerUri, _appUpdateViewModel.AppInstallerUri?.ToString());
	}

	private IEnumerable<DisplayFieldViewModel> GenerateUserDetails()
	{
		// Without a signed-in user the section shows a single row reporting that there is no user.
		IUser user = _identity?.User;
		if (user != null)
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutFullName, user.FirstAndLastNamesCombined());
			yield return new DisplayFieldViewModel(Resources.App_AboutUserEmail, user.Email);
			yield return new DisplayFieldViewModel(Resources.App_AboutUserId, user.Id);
			yield return new DisplayFieldViewModel(Resources.App_AboutSub, user.Username);
		}
		else
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutFullName, Resources.App_AboutNoUser);
		}
	}
	private IEnumerable<DisplayFieldViewModel> GenerateAgencyDetails()
	{

		// The user's agency rows and the package rows are independent, so either group can appear
		// without the other.
		IUser user = _identity?.User;
		if (user != null)
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutAgency, user.Agency);
			yield return new DisplayFieldViewModel(Resources.App_AboutAgencyName, _availableAgenciesService.CurrentAgencyName);
		}

		Core.Configuration.Models.Agency.PackageInfos.PackageInfo packageInfo = _specService.AvailableSpec?.PackageInfo;
		if (packageInfo != null)
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutAgencyType, packageInfo.AgencyType.GetEnumMemberValue());
			yield return new DisplayFieldViewModel(Resources.App_AboutAgencyLiveness, packageInfo.AgencyLiveness.GetEnumMemberValue());
			// Country and state rows are added only when the package's Properties contain those
			// keys.
			if (packageInfo.Properties.TryGetValue("country", out string country))
			{
				yield return new DisplayFieldViewModel(Resources.App_AboutCountry, country);
			}

			if (packageInfo.Properties.TryGetValue("state", out string state))
			{
				yield return new DisplayFieldViewModel(Resources.App_AboutState, state);
			}
		}
	}

	private IEnumerable<DisplayFieldViewModel> GenerateConfigurationDetails()
	{
		// Without an available package only a no-package row is shown, but the CAD type row below
		// is still added whenever provisioning has one.
		Core.Configuration.Models.Agency.PackageInfos.PackageInfo packageInfo = _specService.AvailableSpec?.PackageInfo;
		if (packageInfo != null)
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutPackageName, packageInfo.Name);
			yield return new DisplayFieldViewModel(Resources.App_AboutPackageVersion, packageInfo.Version);
			yield return new DisplayFieldViewModel(Resources.App_AboutPrimaryUsage, packageInfo.PrimaryUsage.GetEnumMemberValue());
			yield return new DisplayFieldViewModel(Resources.App_AboutEnabledFeatures, string.Join(", ", packageInfo.EnabledFeatures.Select(x => x.GetEnumMemberValue())));
			yield return new DisplayFieldViewModel(Resources.App_AboutExperimental, packageInfo.Experimental.GetEnumMemberValue());
			// The flags are shown as their lowercased ToString text.
			yield return new DisplayFieldViewModel(Resources.App_AboutDevTools, packageInfo.DevTools.ToString().ToLower());
			yield return new DisplayFieldViewModel(Resources.App_AboutDemoTools, packageInfo.DemoTools.ToString().ToLower());
		}
		else
		{
			yield return new DisplayFieldViewModel(Resources.App_AboutPackageName, Resources.App_AboutNoPackage);
		}

		if (_provisioningService.Provisioning?.CadType is { })
			yield return new DisplayFieldViewModel(Resources.App_CadTypeLabel, _provisioningService.Provisioning.CadType.GetEnumMemberValue());
	}

	private IEnumerable<DisplayFieldViewModel> GenerateDeviceDetails()
	{
		yield return new DisplayFieldViewModel(Resources.App_AboutDeviceId, _deviceService?.Device?.Id);

		SystemSupportDeviceInfo deviceInfo = SystemSupportInfo.LocalDeviceInfo;
		// The platform row is formatted as product name followed by the manufacturer in
		// parentheses.
		yield return new DisplayFieldViewModel(Resources.App_AboutPlatformName, $"{deviceInfo.SystemProductName} ({deviceInfo.SystemManufacturer})");
		yield return new DisplayFieldViewModel(Resources.App_AboutOsNameVersion, Environment.OSVersion.ToString());
		yield return new DisplayFieldViewModel(Resources.App_AboutCurrentCulture, _cultureService.GetCurrentCulture().Name);
	}

	private IEnumerable<DisplayFieldViewModel> GenerateLocationDetails()
	{
		// This row is always present, showing None when there is no current source.
		yield return new DisplayFieldViewModel(Resources.App_LocationSource, (_locationService.CurrentSource?.Source ?? LocationSourceType.None).ToString());
		switch (_locationService.CurrentSource?.Source)
		{
			// Only an OS device source gets the action field with its buttons; the cast in
			// GenerateOsLocationServicesField depends on this case.
			case LocationSourceType.OSDevice:
				{
					yield return GenerateOsLocationServicesField();
					break;
				}

			case LocationSourceType.BluetoothGNSS:
			case LocationSourceType.Simulation:
				{
					// A Bluetooth or simulated source adds its listen port and a yes or no
					// received-data row only when it implements INmeaLocationSource; otherwise
					// only the source row is shown.
					if (_locationService.CurrentSource is INmeaLocationSource nmeaLocationSource)
					{
						yield return new DisplayFieldViewModel(Resources.App_LocationNmeaPort, nmeaLocationSource.ListenPort.ToString());
						yield return new DisplayFieldViewModel(Resources.App_LocationNmeaReceivedData,
							nmeaLocationSource.HasReceivedData ? ResourcesInfrastructure.Infrastructure_Yes : ResourcesInfrastructure.Infrastructure_No);
					}

					break;
				}

			case LocationSourceType.None:
				{
					break;
				}

			default:
				{
					break;
				}
		}
	}

	private ActionDisplayFieldViewModel GenerateOsLocationServicesField()
	{
		// Callers must reach this only when CurrentSource.Source is OSDevice, since the cast
		// assumes an IOsLocationSource.
		IOsLocationSource locationSource = (IOsLocationSource)_locationService.CurrentSource;
		// Both buttons are given the negation of IsAvailable, so they follow the same availability
		// state.
		var settingsCommand = new ActionDisplayFieldCommandViewModel(GoToLocationSettingsCommand, locationSource.Status, "IconOpen",
			Resources.App_AboutOpenLocationSettings, !locationSource.IsAvailable);
		var accessCommand = new ActionDisplayFieldCommandViewModel(RefreshLocationAccessCommand, null, "IconRefresh",
			Resources.App_AboutLocationAccessRefresh, !locationSource.IsAvailable);
		return new ActionDisplayFieldViewModel(ResourcesInfrastructure.Infrastructure_Status, locationSource.Status, settingsCommand, accessCommand);
	}

	private void ShowEULA()
	{
		OpenEmbedded(EULAPath);
	}

	private void ShowDependencies()
	{
		OpenEmbedded(DependenciesPath);
	}

	private void OpenEmbedded(string path)
	{
		var uri = new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path));
		NativeBrowser.OpenBrowser(uri.AbsoluteUri);
	}

	private void ShowPrivacy()
	{
		NativeBrowser.OpenBrowser(PrivacyNoticeUrl);
	}

	private void CopyInformation()
	{
		var sb = new StringBuilder();
		// Enumerating DetailSections here regenerates the sections, so the copied text reflects
		// current values rather than what was last displayed.
		DetailSections.ForEach(x => AddSection(x, sb));
		_uiContext.ClipboardManager.SetText(sb.ToString(), true);
	}

	private void AddSection(DisplayFieldCollection displayFieldCollection, StringBuilder sb)
	{
		// Each section becomes its title, a line of equals signs, one "Label: Value" line per
		// field and a blank separator line.
		sb.AppendLine(displayFieldCollection.Title);
		sb.AppendLine("===============================");
		displayFieldCollection.Fields.ForEach(x => sb.AppendLine($"{x.Label}: {x.Value}"));
		sb.AppendLine();
	}

	private async Task GoToLocationSettingsAsync()
	{
		// LaunchUriAsync returns false when the settings page could not be launched, and that case
		// is reported with a toast.
		if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(LocationSettingsUri)))
		{
			_uiContext.ToastNotificationService.ShowError(Resources.App_FailedLocationSettingsOpen);
		}
	}

	private async Task RefreshLocationAccessAsync()
	{
		// Refreshing is set before the await so the command is disabled for the whole refresh and
		// enabled again once RefreshAccessAsync completes.
		Refreshing = true;
		await _locationService.RefreshAccessAsync();
		Refreshing = false;
	}
}
