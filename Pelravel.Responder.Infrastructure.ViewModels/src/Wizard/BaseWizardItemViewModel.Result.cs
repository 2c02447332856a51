/*
 * Gives a wizard page a completion path. Navigation supplies an Action<TResult> under
 * "WizardAction", and CompleteCommand, enabled by CanComplete, calls GetResult and passes the
 * value to that action.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public abstract class BaseWizardItemViewModel<TResult> : BaseWizardItemViewModel
{
    protected Action<TResult> Action;
    private ActionCommand _completeCommand;

    protected abstract TResult GetResult();

    public override void OnNavigatedTo(Navigation.IRegion region, Navigation.Models.NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        Action = p.Get<Action<TResult>>("WizardAction");
    }

    public virtual ActionCommand CompleteCommand =>
        _completeCommand ??= new ActionCommand(Complete, CanComplete);

    protected virtual void Complete()
    {
        var result = GetResult();
        // Without a supplied callback, the result is still computed but then discarded.
        Action?.Invoke(result);
    }

    protected virtual bool CanComplete() => true;

    /// <summary>
    /// Subclasses call this when the state behind CanComplete changes, so that bound controls query
    /// it again.
    /// </summary>
    protected void RaiseCanCompleteChanged() => CompleteCommand?.RaiseCanExecuteChanged();
}
