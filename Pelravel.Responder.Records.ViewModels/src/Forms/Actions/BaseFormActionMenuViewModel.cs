/*
 * Base for form action view models whose command does nothing when run: Execute is an empty
 * override, while enablement and visibility still come from the wrapped IFormAction.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions;

public abstract class BaseFormActionMenuViewModel : BaseFormActionViewModel<IFormAction>
{
    protected BaseFormActionMenuViewModel(ILogger<BaseFormActionMenuViewModel> logger, IUiContext context,
        string label)
        : base(logger, context, label)
    {
    }

    protected override void Execute()
    {
    }
}
