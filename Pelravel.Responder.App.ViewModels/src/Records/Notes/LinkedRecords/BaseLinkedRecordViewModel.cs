/*
 * Gives linked-record wizard items a shared abstract base, adding nothing beyond the wizard item
 * base and passing the logger and UI context through.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public abstract class BaseLinkedRecordViewModel : BaseWizardItemViewModel
    {
        protected BaseLinkedRecordViewModel(ILogger<BaseLinkedRecordViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
        }
    }
}
