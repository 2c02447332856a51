/*
 * Builds the main window title and adds the agency's liveness label when the agency is not live.
 * Title is computed once at construction from the package display name. Outside production it also
 * includes the environment name and app version. IsLive, Liveness and FullTitle are worked out on
 * every read from the agency info service. When AgencyInfoChanged fires, change notifications for
 * all three are raised through the UI dispatch service. Destroy removes that subscription.
 */
using System;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
  public class WindowTitleViewModel : BaseViewModel, IDestructible
  {
    private readonly IUiContext _uiContext;
    private readonly IAgencyInfoService _agencyInfoService;

    public WindowTitleViewModel(
      IAgencyInfoService agencyInfoService,
      IUiContext uiContext,
      IApplicationInfo applicationInfo,
      IHostEnvironment environment)
    {
      _agencyInfoService = agencyInfoService;
      _uiContext = uiContext;

      Title = GenerateTitle(applicationInfo, environment);
      _agencyInfoService.AgencyInfoChanged += OnAgencyInfoChanged;
    }

    public string FullTitle => GetFullTitle();

    private string GetFullTitle()
    {
      // When the agency is live, FullTitle equals Title. Otherwise Title and Liveness become the
      // first two arguments of the Infrastructure_FullAppTitle format string.
      if (!IsLive)
      {
        return string.Format(Resources.Infrastructure_FullAppTitle, Title, Liveness);
      }

      return Title;
    }

    public string Title { get; }

    public bool IsLive => _agencyInfoService.AgencyLiveness == AgencyLiveness.Live;
    
    /// <summary>
    /// Known values map to resource strings. Any other value falls back to its ToString text, so
    /// the title never ends up empty for an unmapped value.
    /// </summary>
    public string Liveness => _agencyInfoService.AgencyLiveness switch
    {
      AgencyLiveness.Live => Resources.Infrastructure_AgencyLive,
      AgencyLiveness.Training => Resources.Infrastructure_AgencyTraining,
      AgencyLiveness.Test => Resources.Infrastructure_AgencyTest,
      _ => _agencyInfoService.AgencyLiveness.ToString()
    };

    private void OnAgencyInfoChanged(object sender, EventArgs e)
    {
      // Notifications are queued through the dispatch service instead of being raised inside the
      // handler. The returned task is not awaited.
      _uiContext.DispatchService.InvokeAsync(RaiseLivenessChange);
    }

    private string GenerateTitle(IApplicationInfo applicationInfo, IHostEnvironment environment)
    {
      // A null package display name falls back to the Infrastructure_AppTitle resource.
      var title = applicationInfo.PackageInfo.DisplayName ?? Resources.Infrastructure_AppTitle;
      
      if (!environment.IsProduction())
      {
        // For example, with title "T", environment "Development" and version 2.0, the result is "T
        // (Development - 2.0)". In production only "T" is returned.
        return $"{title} ({environment.EnvironmentName} - {applicationInfo.Version})";
      }

      return title;
    }
    
    private void RaiseLivenessChange()
    {
      // All three are raised together because FullTitle depends on both IsLive and Liveness.
      RaisePropertyChanged(nameof(IsLive));
      RaisePropertyChanged(nameof(Liveness));
      RaisePropertyChanged(nameof(FullTitle));
    }

    public void Destroy()
    {
      _agencyInfoService.AgencyInfoChanged -= OnAgencyInfoChanged;
    }
  }
}
