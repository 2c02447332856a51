/*
 * Base for form action view models that stand in for another action: a child view model built by
 * the factory from the wrapped action supplies the label, display type and command, and this class
 * forwards to it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions;

public abstract class BaseWrappedActionViewModel<T> : BaseFormActionViewModel<T>
    where T : IFormActionWrapper
{
    private readonly IFormActionViewModelFactory _factory;
    private IFormDetailBarActionViewModel? _wrappedAction;

    /// <summary>
    /// The label is empty until Initialize copies it from the wrapped view model.
    /// </summary>
    protected BaseWrappedActionViewModel(ILogger logger, IUiContext context, IFormActionViewModelFactory factory)
        : base(logger, context, string.Empty)
    {
        _factory = factory;
    }

    public IFormDetailBarActionViewModel? WrappedAction => _wrappedAction;

    /// <summary>
    /// Must run before DisplayType, CanExecute or Execute, which dereference the wrapped view model
    /// without null checks.
    /// </summary>
    public override void Initialize(IForm form, T formAction)
    {
        base.Initialize(form, formAction);
        _wrappedAction = _factory.CreateActionViewModel(form, formAction.WrappedAction);
        Label = _wrappedAction.Label;
        FormAction!.WrappedAction.StateChanged += FormActionOnStateChanged;
    }

    public override FormActionDisplayType DisplayType => _wrappedAction!.DisplayType;

    protected override bool CanExecute()
    {
        return _wrappedAction!.Command!.CanExecute(null);
    }

    protected override void Execute()
    {
        _wrappedAction!.Command!.Execute(null);
    }

    /// <summary>
    /// Unhooks the state handler attached in Initialize and destroys the child view model that this
    /// instance created.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        FormAction!.WrappedAction.StateChanged -= FormActionOnStateChanged;
        _wrappedAction?.Destroy();
    }
}
