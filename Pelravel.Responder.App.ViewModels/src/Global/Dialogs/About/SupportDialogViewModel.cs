/*
 * Wraps an injected SupportViewModel in a dialog whose title is the support header, so the support
 * content is shown through the dialog base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.About;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs.About
{
    public class SupportDialogViewModel : BaseDialogViewModel
    {
        public SupportDialogViewModel(
            ILogger<SupportDialogViewModel> logger,
            IUiContext uiContext,
            SupportViewModel supportViewModel)
            : base(logger, uiContext)
        {
            SupportViewModel = supportViewModel;
            Title = Resources.App_AboutSupportHeader;
        }

        /// <summary>
        /// Read-only, so the dialog content binds to the same injected instance throughout.
        /// </summary>
        public SupportViewModel SupportViewModel { get; }
    }
}
