/*
 * A form action whose behaviour is a delegate supplied after construction. InitialiseAction stores
 * the delegate and the display type, and Execute invokes the delegate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;

public class SimpleFormActionViewModel(ILogger<SimpleFormActionViewModel> logger, IUiContext context)
    : BaseFormActionViewModel<IFormAction>(logger, context)
{
    private Action? _executeAction;

    public void InitialiseAction(Action? executeAction, FormActionDisplayType displayType)
    {
        _executeAction = executeAction;
        DisplayType = displayType;
        RaisePropertyChanges();
    }

    protected override void Execute()
    {
        // When no delegate was supplied, or null was passed, Execute does nothing.
        _executeAction?.Invoke();
    }
}
