/*
 * Citation review action whose behaviour comes entirely from BaseMagicModeActionViewModel; the
 * constructor only passes the logger, UI context and form action view model factory through.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation
{
    public class CitationReviewActionViewModel : BaseMagicModeActionViewModel<ICitationReviewAction>
    {
        public CitationReviewActionViewModel(ILogger<CitationReviewActionViewModel> logger, IUiContext context, IFormActionViewModelFactory factory) : base(logger, context, factory)
        {
        }
    }
}
