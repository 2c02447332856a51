using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.Records.ViewModels.StatusBarItems
{
    public class GlobalSyncStatusBarItem : StatusBarItemViewModel
    {
        private readonly IFeatureService _featureService;

        public GlobalSyncStatusBarItem(ILogger<GlobalSyncStatusBarItem> logger,
            IGlobalSyncViewModel globalSync,
            IFeatureService featureService)
            : base(1, StatusBarPosition.Left, logger, true)
        {
            _featureService = featureService;
            GlobalSync = globalSync;
        }

        /// <summary>
        /// Represents the global notes/global sync view model 
        /// </summary>
        public IGlobalSyncViewModel GlobalSync { get; }

        /// <summary>
        /// Indicates whether the item should be visible on the ui or not
        /// </summary>
        public override bool IsAvailable()
        {
            return _featureService.IsFormsEnabled() || _featureService.IsNotesEnabled();
        }
    }
}
