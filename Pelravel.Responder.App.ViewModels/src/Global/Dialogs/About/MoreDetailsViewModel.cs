/*
 * Builds the grouped, read-only detail sections of the about dialog from many services, and
 * exposes commands that open the notices, the privacy page and location settings, copy the details
 * and refresh location access. The constructor subscribes to location status changes and builds
 * DetailSections once. Each later status change rebuilds it on the UI dispatcher. GenerateSections
 * yields one DisplayFieldCollection per area, and each is filled by its own Generate method from
 * the current service state. CopyInformation walks the same sections to produce plain text. The
 * two location commands are attached only to the field made when the OS location source is active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.System;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Attribute;
using Pelravel.Responder.Infrastructure.Util.Browser;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Reflection;
using System;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs.About
{
    public class MoreDetailsViewModel : BaseNavigationViewModel
    {
        private readonly ISpecService _specService;
        private readonly IApplicationInfo _applicationInfo;
        private readonly IHostEnvironment _hostEnvironment;
        private readonly IIdentitySource _identity;
        private readonly IDeviceService _deviceService;
        private readonly IAppUpdateViewModel _appUpdateViewModel;
        private readonly ICultureService _cultureService;
        private readonly IAvailableAgenciesService _availableAgenciesService;
        private readonly ILocationService _locationService;
        private readonly ICadProvisioningService _provisioningService;
        private readonly ISystemInfoService _systemInfoService;
        private readonly ISystemLauncherService _systemLauncherService;
        private readonly ISpecFeatures _specFeatures;
        private readonly IDistributionStatusService _distributionStatusService;
        /// <summary>
        /// Both notice paths are relative to the directory holding the executing assembly.
        /// GetUriForPath turns them into file URIs, and OpenEmbedded hands those to the native
        /// browser.
        /// </summary>
        internal const string DependenciesPath = "Global/Notices/AttributionReport.txt";
        internal const string EULAPath = "Global/Notices/eula.html";
        private const string PrivacyNoticeUrl = "https://www.vendor.example/privacy";
        /// <summary>
        /// Opened through the system launcher. When the launch reports false, an error toast is
        /// shown instead.
        /// </summary>
        private const string LocationSettingsUri = "ms-settings:privacy-location";
        /// <summary>
        /// Each command field is created on first access of its property and then reused, so every
        /// binding sees the same instance.
        /// </summary>
        private ICommand _showEULA;
        private ICommand _showDependencies;
        private ICommand _showPrivacy;
        private ICommand _copyInformationCommand;
        private ICommand _goToLocationSettingsCommand;
        /// <summary>
        /// Typed as ActionCommandBase rather than ICommand because the Refreshing setter calls
        /// RaiseCanExecuteChanged on it.
        /// </summary>
        private ActionCommandBase _refreshLocationAccessCommand;
        /// <summary>
        /// True while a location access refresh is awaited. The refresh command's can-execute check
        /// reports false while it is set.
        /// </summary>
        private bool _refreshing;

        /// <summary>
        /// Holds the deferred sequence returned by GenerateSections, not a materialized list. Every
        /// enumeration reruns the Generate methods and reads the services again.
        /// </summary>
        private IEnumerable<DisplayFieldCollection> _detailSections;

        public ICommand ShowEULACommand
        {
            get
            {
                return _showEULA ??= CreateCommand(UserAction.ShowEulaCommand, ShowEULA);
            }
        }

        public ICommand ShowDependenciesCommand
        {
            get
            {
                return _showDependencies ??= CreateCommand(UserAction.ShowAboutDependenciesCommand, ShowDependencies);
            }
        }

        public ICommand ShowPrivacyCommand
        {
            get
            {
                return _showPrivacy ??= CreateCommand(UserAction.ShowPrivacyCommand, ShowPrivacy);
            }
        }

        public ICommand CopyInformationCommand
        {
            get
            {
                return _copyInformationCommand ??= CreateCommand(UserAction.CopyInformation, CopyInformation);
            }
        }

        /// <summary>
        /// Used only by GenerateOsLocationServicesField, which wraps it in the open-settings
        /// button.
        /// </summary>
        private ICommand GoToLocationSettingsCommand
        {
            get
            {
                return _goToLocationSettingsCommand ??=
                    CreateCommand(UserAction.GoToLocationSettings, GoToLocationSettingsAsync);
            }
        }

        private ICommand RefreshLocationAccessCommand
        {
            get
            {
                // The can-execute delegate reads Refreshing, so the command is disabled while
                // RefreshLocationAccessAsync is awaiting the location service.
                return _refreshLocationAccessCommand ??= CreateCommand(UserAction.RefreshLocationAccess,
                                                                       RefreshLocationAccessAsync,
                                                                       () => !Refreshing);
            }
        }

        private bool Refreshing
        {
            get
            {
                return _refreshing;
            }
            set
            {
                // SetProperty returns true only when the value actually changed, so can-execute is
                // re-queried once per transition. The command field is non-null here because
                // Refreshing is set only inside RefreshLocationAccessAsync, which runs through
                // that command after its property has created it.
                if (SetProperty(ref _refreshing, value))
                {
                    _refreshLocationAccessCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IEnumerable<DisplayFieldCollection> DetailSections
        {
            get
            {
                return _detailSections;
            }
            private set
            {
                // SetProperty raises the change notification that makes the view pick up a rebuilt
                // sequence.
                SetProperty(ref _detailSections, value);
            }
        }

        public MoreDetailsViewModel(
            ILogger<MoreDetailsViewModel> logger,
            ISpecService specService,
            IApplicationInfo applicationInfo,
            IHostEnvironment hostEnvironment,
            IIdentitySource identity,
            IDeviceService deviceService,
            IUiContext uiContext,
            IAppUpdateViewModel appUpdateViewModel,
            ICultureService cultureService,
            IAvailableAgenciesService availableAgenciesService,
            ILocationService locationService,
            ICadProvisioningService provisioningService,
            ISystemInfoService systemInfoService,
            ISystemLauncherService systemLauncherService,
            ISpecFeatures specFeatures,
            IDistributionStatusService distributionStatusService)
            : base(logger, uiContext)
        {
            _specService = specService;
            _applicationInfo = applicationInfo;
            _hostEnvironment = hostEnvironment;
            _identity = identity;
            _deviceService = deviceService;
            _appUpdateViewModel = appUpdateViewModel;
            _cultureService = cultureService;
            _availableAgenciesService = availableAgenciesService;
            _locationService = locationService;
            _provisioningService = provisioningService;
            _systemInfoService = systemInfoService;
            _systemLauncherService = systemLauncherService;
            _specFeatures = specFeatures;
            _distributionStatusService = distributionStatusService;
            // Subscribed before the first build so that later status changes trigger a rebuild.
            // The handler ignores the isAvailable argument and reads status from the current
            // source instead.
            _locationService.StatusChanged += OnLocationStatusChanged;
            // Builds the initial sections synchronously on the constructing thread.
            RefreshContent();
        }

        private void OnLocationStatusChanged(object? sender, bool isAvailable)
        {
            // Marshals the rebuild onto the UI dispatcher, since it raises a property change for
            // the view. The returned task is discarded, so the handler does not wait for the
            // rebuild.
            _ = _uiContext.DispatchService.InvokeAsync(RefreshContent);
        }

        private void RefreshContent()
        {
            DetailSections = GenerateSections();
        }

        /// <summary>
        /// Sections are always yielded in this fixed order, which is also the order of the copied
        /// text. Every section receives the same trailing true argument.
        /// </summary>
        private IEnumerable<DisplayFieldCollection> GenerateSections()
        {
            yield return new DisplayFieldCollection(Resources.App_AboutApplicationDetailsHeader, GenerateApplicationDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutUserDetailsHeader, GenerateUserDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutAgencyDetailsHeader, GenerateAgencyDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutConfigurationDetailsHeader, GenerateConfigurationDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutDeviceDetailsHeader, GenerateDeviceDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutLocationServices, GenerateLocationDetails(), true);
            yield return new DisplayFieldCollection(Resources.App_AboutDistributionStatus, GenerateDistributionStatusDetails(), true);
        }

        private IEnumerable<DisplayFieldViewModel> GenerateApplicationDetails()
        {
            yield return new DisplayFieldViewModel(Resources.App_AboutVersion, _applicationInfo?.Version);
            // When the display conversion yields null, the build date shows as an empty string
            // rather than null.
            yield return new DisplayFieldViewModel(Resources.App_AboutBuildDate, BuildDateTimeAttribute.GetBuildDate().ToDateDisplayValue() ?? string.Empty);
            yield return new DisplayFieldViewModel(Resources.App_AboutReleaseChannel, _applicationInfo?.ReleaseChannel);
            yield return new DisplayFieldViewModel(Resources.App_AboutEnviroment, _hostEnvironment?.EnvironmentName);
            yield return new DisplayFieldViewModel(Resources.App_AboutUpdateAppInstallerUri, _appUpdateViewModel.AppInstallerUri?.ToString());
        }

        private IEnumerable<DisplayFieldViewModel> GenerateUserDetails()
        {
            IUser? user = _identity?.User;

            // With no user, only a full-name row carrying the no-user text is produced, so this
            // section always has at least one row.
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
            IUser? user = _identity?.User;

            // The two user rows are skipped when there is no user, but the package rows still
            // follow. The agency section is therefore empty when neither a user nor a package is
            // available.
            if (user != null)
            {
                yield return new DisplayFieldViewModel(Resources.App_AboutAgency, user.Agency);
                yield return new DisplayFieldViewModel(Resources.App_AboutAgencyName, _availableAgenciesService.CurrentAgencyName);
            }

            Core.Configuration.Models.Agency.PackageInfos.PackageInfo? packageInfo = _specService.AvailableSpec?.PackageInfo;

            if (packageInfo != null)
            {
                yield return new DisplayFieldViewModel(Resources.App_AboutAgencyType, packageInfo.AgencyType.GetEnumMemberValue());
                yield return new DisplayFieldViewModel(Resources.App_AboutAgencyLiveness, packageInfo.AgencyLiveness.GetEnumMemberValue());

                // Country and state appear only when the package properties contain those exact
                // keys. A missing key adds no row rather than an empty one.
                if (packageInfo.Properties.TryGetValue("country", out string? propertyValue))
                {
                    yield return new DisplayFieldViewModel(Resources.App_AboutCountry, propertyValue);
                }

                if (packageInfo.Properties.TryGetValue("state", out string? stateValue))
                {
                    yield return new DisplayFieldViewModel(Resources.App_AboutState, stateValue);
                }
            }
        }

        private IEnumerable<DisplayFieldViewModel> GenerateConfigurationDetails()
        {
            Core.Configuration.Models.Agency.PackageInfos.PackageInfo? packageInfo = _specService.AvailableSpec?.PackageInfo;

            if (packageInfo != null)
            {
                yield return new DisplayFieldViewModel(Resources.App_AboutPackageName, packageInfo.Name);
                yield return new DisplayFieldViewModel(Resources.App_AboutPackageVersion, packageInfo.Version);
                // Enabled features are joined with a comma and space, so two features give "a, b".
                // An empty feature list yields an empty value.
                yield return new DisplayFieldViewModel(Resources.App_AboutEnabledFeatures, string.Join(", ", packageInfo.EnabledFeatures.Select(x => x.GetEnumMemberValue())));
                yield return new DisplayFieldViewModel(Resources.App_AboutExperimental, _specFeatures.Experimental?.GetEnumMemberValue());
                // The booleans are lowercased, so the row reads true or false instead of True or
                // False.
                yield return new DisplayFieldViewModel(Resources.App_AboutDevTools, _specFeatures.IsDevToolsEnabled().ToString().ToLower());
                yield return new DisplayFieldViewModel(Resources.App_AboutDemoTools, _specFeatures.IsDemoToolsEnabled().ToString().ToLower());
            }
            else
            {
                yield return new DisplayFieldViewModel(Resources.App_AboutPackageName, Resources.App_AboutNoPackage);
            }

            // The CAD type row is added after either package branch, only when both the
            // provisioning and its CadType are present.
            if (_provisioningService.Provisioning?.CadType != null)
            {
                yield return new DisplayFieldViewModel(Resources.App_CadTypeLabel, _provisioningService.Provisioning.CadType.GetEnumMemberValue());
            }
        }

        private IEnumerable<DisplayFieldViewModel> GenerateDeviceDetails()
        {
            yield return new DisplayFieldViewModel(Resources.App_AboutDeviceId, _deviceService?.DeviceInfo?.Id);
            // Combines product name and manufacturer as "Product (Manufacturer)".
            yield return new DisplayFieldViewModel(Resources.App_AboutPlatformName, _systemInfoService.SystemProductName + " (" + _systemInfoService.SystemManufacturer + ")");
            yield return new DisplayFieldViewModel(Resources.App_AboutOsNameVersion, Environment.OSVersion.ToString());
            yield return new DisplayFieldViewModel(Resources.App_AboutDotnetRuntimVersion, Environment.Version.ToString());
            yield return new DisplayFieldViewModel(Resources.App_AboutCurrentCulture, _cultureService.GetCurrentCulture().Name);
        }

        private IEnumerable<DisplayFieldViewModel> GenerateLocationDetails()
        {
            // The first row always names the current source type, None when no source is active.
            // The rows after it depend on that type.
            yield return new DisplayFieldViewModel(Resources.App_LocationSource, (_locationService.CurrentSource?.Source ?? LocationSourceType.None).ToString());

            switch (_locationService.CurrentSource?.Source)
            {
                case LocationSourceType.Os:
                    // The operating system source supplies its status and the open and refresh
                    // buttons through GenerateOsLocationServicesField.
                    yield return GenerateOsLocationServicesField();
                    break;

                case LocationSourceType.IotNmea:
                    // The port and received-data rows appear only when the current source
                    // implements INmeaLocationSource. Otherwise this source type adds no rows
                    // after the source name.
                    if (_locationService.CurrentSource is INmeaLocationSource nmeaLocationSource)
                    {
                        yield return new DisplayFieldViewModel(Resources.App_LocationNmeaPort, nmeaLocationSource.ListenPort.ToString());
                        yield return new DisplayFieldViewModel(Resources.App_LocationNmeaReceivedData, nmeaLocationSource.HasReceivedData ? Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Yes : Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_No);
                    }
                    break;

                default:
                    break;
            }
        }

        private IEnumerable<DisplayFieldViewModel> GenerateDistributionStatusDetails()
        {
            // Errors awaiting retry are shown as lowercase true or false, and the inactive change
            // count as a plain number.
            yield return new DisplayFieldViewModel(Resources.App_AboutDistributionErrors, _distributionStatusService.HasErrorsAwaitingRetry.ToString().ToLower());
            yield return new DisplayFieldViewModel(Resources.App_AboutDistributionPending, _distributionStatusService.InactiveChangeCount.ToString());
        }

        private ActionDisplayFieldViewModel GenerateOsLocationServicesField()
        {
            // The cast requires the current source to implement IOsLocationSource.
            // GenerateLocationDetails calls this method only when the source type is Os.
            IOsLocationSource locationSource = (IOsLocationSource)_locationService.CurrentSource;
            // Both buttons are passed the negated IsAvailable flag, and the open button also
            // carries the status text. The buttons are rebuilt on every refresh but share the
            // lazily created commands.
            ActionDisplayFieldCommandViewModel openCommand = new(GoToLocationSettingsCommand, locationSource.Status, "IconOpen", Resources.App_AboutOpenLocationSettings, !locationSource.IsAvailable, ActionDisplayType.ActionCompact);
            ActionDisplayFieldCommandViewModel refreshCommand = new(RefreshLocationAccessCommand, null, "IconRefresh", Resources.App_AboutLocationAccessRefresh, !locationSource.IsAvailable, ActionDisplayType.ActionCompact);

            return new ActionDisplayFieldViewModel(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Status, locationSource.Status, new[] { openCommand, refreshCommand });
        }

        private void ShowEULA()
        {
            OpenEmbedded(EULAPath);
        }

        private void ShowDependencies()
        {
            OpenEmbedded(DependenciesPath);
        }

        internal static Uri GetUriForPath(string path)
        {
            return new Uri(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path));
        }

        private void OpenEmbedded(string path)
        {
            // AbsoluteUri gives the escaped file URI string that the native browser opens.
            NativeBrowser.OpenBrowser(GetUriForPath(path).AbsoluteUri);
        }

        private void ShowPrivacy()
        {
            NativeBrowser.OpenBrowser(PrivacyNoticeUrl);
        }

        private void CopyInformation()
        {
            StringBuilder sb = new StringBuilder();

            // Enumerating DetailSections reruns every Generate method, so the copy reflects
            // service values at the moment of copying rather than the values last shown.
            DetailSections.ForEach(x =>
            {
                AddSection(x, sb);
            });

            _uiContext.ClipboardManager.SetText(sb.ToString(), true);
        }

        private void AddSection(DisplayFieldCollection displayFieldCollection, StringBuilder sb)
        {
            // Each section becomes its title, a fixed rule line, one "Label: Value" line per
            // field, and a blank line. A null value prints as nothing after the colon.
            sb.AppendLine(displayFieldCollection.Title);
            sb.AppendLine("===============================");
            displayFieldCollection.Fields.ForEach(x =>
            {
                sb.AppendLine($"{x.Label}: {x.Value}");
            });
            sb.AppendLine();
        }

        private async Task GoToLocationSettingsAsync()
        {
            // A false result from LaunchUriAsync is the only failure handled here; the user then
            // sees an error toast instead of the settings page.
            if (!await _systemLauncherService.LaunchUriAsync(new Uri(LocationSettingsUri)))
            {
                _uiContext.ToastNotificationService.ShowError(Resources.App_FailedLocationSettingsOpen);
            }
        }

        private async Task RefreshLocationAccessAsync()
        {
            // Refreshing brackets the await so the refresh button stays disabled while access is
            // refreshed. The sections are not rebuilt here, only when the location service raises
            // StatusChanged.
            Refreshing = true;
            await _locationService.RefreshAccessAsync();
            Refreshing = false;
        }
    }
}
