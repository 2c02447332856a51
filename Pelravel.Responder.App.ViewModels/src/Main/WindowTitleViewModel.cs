/*
 * Supplies the main window's title. The base title is fixed at construction from the application's
 * display name, with a resource fallback, plus environment details outside production. FullTitle
 * adds a liveness label when the agency is not live. When agency info changes, the three
 * liveness-based properties are raised again through the UI context's dispatch service.
 */
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class WindowTitleViewModel : ViewModelBase, IDestructible
    {
        private readonly IUiContext _uiContext;
        private readonly IAgencyInfoService _agencyInfoService;

        public WindowTitleViewModel(IAgencyInfoService agencyInfoService, IUiContext uiContext, IApplicationInfo applicationInfo, IHostEnvironment environment)
        {
            _agencyInfoService = agencyInfoService;
            _uiContext = uiContext;

            Title = GenerateTitle(applicationInfo, environment);

            _agencyInfoService.AgencyInfoChanged += OnAgencyInfoChanged;
        }

        /// <summary>
        /// Worked out on each read, so a raised change notification always gives the current
        /// liveness.
        /// </summary>
        public string FullTitle => GetFullTitle();

        private string GetFullTitle()
        {
            // When the agency is not live, the resource format string combines the title with the
            // liveness label; when live, the plain title is used.
            if (!IsLive)
                return string.Format(Resources.Infrastructure_FullAppTitle, Title, Liveness);
            else
                return Title;
        }

        /// <summary>
        /// Set only in the constructor, so it never changes after that.
        /// </summary>
        public string Title { get; }

        public bool IsLive => _agencyInfoService.AgencyLiveness == AgencyLiveness.Live;

        /// <summary>
        /// Gets the display text through GetResource on the liveness value.
        /// </summary>
        public string Liveness => _agencyInfoService.AgencyLiveness.GetResource();

        private void OnAgencyInfoChanged(object sender, EventArgs e)
        {
            // Raises the notifications through the dispatch service instead of directly on the
            // thread that raised the event.
            _uiContext.DispatchService.InvokeAsync(RaiseLivenessChange);
        }

        private string GenerateTitle(IApplicationInfo applicationInfo, IHostEnvironment environment)
        {
            var title = applicationInfo.DisplayName ?? Resources.Infrastructure_AppTitle;
            // Outside production the environment name and the version are appended in brackets,
            // for example a display name followed by "(Staging - " plus the version and ")".
            return environment.IsProduction() ? title : $"{title} ({environment.EnvironmentName} - {applicationInfo.Version})";
        }

        private void RaiseLivenessChange()
        {
            // FullTitle depends on both IsLive and Liveness, so all three are raised together.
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
