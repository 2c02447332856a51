/*
 * Binds a form action view model to one form and one IFormAction of type T. Initialize stores both
 * and subscribes to the action's StateChanged. After that, enablement and visibility are read from
 * the action, and each state change refreshes the command and the IsVisible and DisplayType
 * bindings through the dispatcher. Destroy removes the subscription.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions;

public abstract class BaseFormActionViewModel<T> : BaseFormActionViewModel, IFormDetailBarActionViewModel,
    IParameterizedViewModel<IForm, T>
    where T : IFormAction
{
    private IForm? _form;
    private T? _formAction;

    protected BaseFormActionViewModel(ILogger logger, IUiContext context, string label) : base(logger, context, label)
    {
    }

    /// <summary>
    /// Must run before CanExecute, IsVisible or Destroy, which dereference the action with the
    /// null-forgiving operator.
    /// </summary>
    public virtual void Initialize(IForm form, T formAction)
    {
        _form = form;
        _formAction = formAction;
        _formAction.StateChanged += FormActionOnStateChanged;
    }

    public override IForm? Form => _form;

    public T? FormAction => _formAction;

    /// <summary>
    /// Visibility follows enablement, so an action that cannot execute is hidden rather than shown
    /// disabled.
    /// </summary>
    public override bool IsVisible => CanExecute();

    protected override bool CanExecute()
    {
        return _formAction!.CanExecute();
    }

    protected void FormActionOnStateChanged(object? sender, EventArgs eventArgs)
    {
        RaiseStatePropertyChanges();
    }

    protected virtual void RaiseStatePropertyChanges()
    {
        // Runs through Dispatch, so the command and bindings are refreshed via the context's
        // dispatch service rather than directly on the raising thread.
        Dispatch(() =>
        {
            Command?.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(DisplayType));
        });
    }

    public override void Destroy()
    {
        _formAction!.StateChanged -= FormActionOnStateChanged;
    }

    ActionCommand IFormDetailBarActionViewModel.Command => Command;
}
