using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Util.Attribute;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.ViewModels.Update;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs.About;

public class UpdateViewModel : BaseNavigationViewModel
{
    private readonly IApplicationInfo _applicationInfo;
    private readonly ISpecService _specService;
    private string _lastCheckError;

    public UpdateViewModel(ILogger<UpdateViewModel> logger,
        IUiContext uiContext,
        IAppUpdateViewModel appUpdateViewModel,
        IApplicationInfo applicationInfo,
        ISpecService specService) : base(logger, uiContext)
    {
        _applicationInfo = applicationInfo;
        _specService = specService;
        AppUpdateViewModel = appUpdateViewModel;
    }

    public string Title => _applicationInfo.PackageInfo.DisplayName;
    public string ApplicationVersion => string.Format(Resources.App_AboutApplicationVersionDisplayFormat, _applicationInfo.Version, _applicationInfo?.ReleaseChannel);

    public IAppUpdateViewModel AppUpdateViewModel { get; }

    /// <summary>
    /// When no spec is available or it has no package info, the version argument is null, which
    /// string.Format renders as empty text.
    /// </summary>
    public string AgencySpecVersion => string.Format(Resources.App_AboutSpecVersionDisplayFormat, _specService.AvailableSpec?.PackageInfo?.Version);

    /// <summary>
    /// If the build date cannot be read, the year is null and the notice is formatted with an empty
    /// year.
    /// </summary>
    public string CopyrightNotice => string.Format(Resources.App_AboutCopyright, BuildDateTimeAttribute.GetBuildDate()?.Year);

    public string LastCheckError
    {
        get => _lastCheckError;
        private set
        {
            SetProperty(ref _lastCheckError, value);
            // IsUpdateInValidState is derived from this value and has no setter of its own, so its
            // change is raised here on every assignment.
            RaisePropertyChanged(nameof(IsUpdateInValidState));
        }
    }

    /// <summary>
    /// True only when no check is running and no error text is set. For example, a finished check
    /// that came back offline gives false.
    /// </summary>
    public bool IsUpdateInValidState => !AppUpdateViewModel.IsChecking && string.IsNullOrWhiteSpace(LastCheckError);

    private void AppUpdateViewModelOnStateChanged(object sender, EventArgs e)
    {
        // An error takes precedence over offline, so a status with both flags set shows the check
        // error text. A missing status, or one with neither flag, clears the error.
        if (AppUpdateViewModel.Status?.HasError == true)
        {
            LastCheckError = Resources.App_AboutUpdateCheckError;
        }
        else if (AppUpdateViewModel.Status?.IsOffline == true)
        {
            LastCheckError = Resources.App_AboutUpdateCheckOffline;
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

        AppUpdateViewModel.StateChanged += AppUpdateViewModelOnStateChanged;
    }

    public override void OnNavigatingFrom(IRegion region)
    {
        base.OnNavigatingFrom(region);

        AppUpdateViewModel.StateChanged -= AppUpdateViewModelOnStateChanged;
    }
}
