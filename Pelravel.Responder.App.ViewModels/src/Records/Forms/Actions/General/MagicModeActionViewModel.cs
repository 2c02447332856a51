/*
 * A form action that uses the base magic-mode behaviour for review workflow actions, built from a
 * logger, UI context and action factory.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;

public class MagicModeActionViewModel(
    ILogger<MagicModeActionViewModel> logger,
    IUiContext context, IFormActionViewModelFactory factory)
    : BaseMagicModeActionViewModel<IReviewMagicModeWorkflowAction>(logger,
        context, factory);
