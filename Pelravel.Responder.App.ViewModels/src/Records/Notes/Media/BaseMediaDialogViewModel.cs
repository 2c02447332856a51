/*
 * Abstract base for media dialogs that adds an overridable OnClosed hook to the logging view
 * model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public abstract class BaseMediaDialogViewModel : BaseLoggingViewModel
    {
        protected BaseMediaDialogViewModel(ILogger<BaseMediaDialogViewModel> logger, IUiContext uiContext) :
            base(logger, uiContext)
        {
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to clean up when the dialog closes.
        /// </summary>
        public virtual void OnClosed()
        {
        }
    }
}
