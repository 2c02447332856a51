/*
 * Lets one form action stand in for another. On initialization it asks the factory to build a view
 * model for the wrapped action and copies that view model's label and display type onto itself.
 * Executing the wrapper forwards to the wrapped view model's command. Destroying the wrapper tears
 * down its own state first, then the wrapped view model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions;

/// <summary>
/// A base wrapper action view model that doesn't perform the action itself but instead creates a sub action view model
/// to perform the action. The sub action view model is made available in the <see cref="WrappedAction"/> property.
/// </summary>
/// <typeparam name="T">The type of form action this instance implements.</typeparam>
public abstract class BaseWrappedActionViewModel<T>(ILogger<BaseWrappedActionViewModel<T>> logger, IUiContext context, IFormActionViewModelFactory factory)
    : BaseFormActionViewModel<T>(logger, context, string.Empty, FormActionDisplayType.Secondary)
    where T : IFormActionWrapper
{
    /// <summary>
    /// Used only in Initialize, to build the wrapped action's view model.
    /// </summary>
    private readonly IFormActionViewModelFactory _factory = factory;
    private IFormDetailBarActionViewModel? _wrappedAction;

    /// <inheritdoc />
    public IFormDetailBarActionViewModel? WrappedAction => _wrappedAction;

    /// <inheritdoc />
    public override void Initialize(IForm form, T formAction, INavigationContext navigationContext)
    {
        base.Initialize(form, formAction, navigationContext);

        // The wrapped view model gets the same form and navigation context as the wrapper. Execute
        // and Destroy rely on this field, so Initialize must run before either of them.
        _wrappedAction = _factory.CreateActionViewModel(form, formAction.WrappedAction, navigationContext);

        // Set our own label and display type to the same as the wrapped so that we appear the same.
        // Note that we don't override handling of the execute and canExecute notifications on this class
        // so that we always stay up to date with the state of the underlying action.
        Label = _wrappedAction.Label;
        DisplayType = _wrappedAction.DisplayType;
    }

    /// <inheritdoc />
    protected override void Execute()
    {
        // Delegate to the sub command. Note that we don't need to check CanExecute because this should not get called unless the 
        // underlying command is able to be executed.
        _wrappedAction!.Command.Execute(null);
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        // The wrapper's own state is torn down before the wrapped view model's. The wrapped one is
        // destroyed only when it implements IDestructible; otherwise the cast yields null and
        // nothing happens.
        base.Destroy();

        // Note that Destroy came from IDestructible, which the action interface will implement.
        (WrappedAction as IDestructible)?.Destroy();
    }
}
