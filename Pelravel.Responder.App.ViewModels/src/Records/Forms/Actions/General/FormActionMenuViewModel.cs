/*
 * A form action menu with an empty title, shown as a button; all of its behaviour comes from the
 * base menu view model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;

public class FormActionMenuViewModel(ILogger<FormActionMenuViewModel> logger, IUiContext context)
    : BaseFormActionMenuViewModel(logger, context, string.Empty, FormActionDisplayType.Secondary);
