/*
 * Base classes for wizard steps hosted in the wizard dialog, layered by how much they take from
 * navigation parameters. On each navigation to a step, the base layer stores "DialogTag", the
 * result layer reads a "WizardAction" callback, and the input layer reads "WizardInput" and then
 * calls OnInputLoaded. Each override calls base first, so the tag and callback are already set
 * when a subclass sees the input. Completing a step builds the result through GetResult and hands
 * it to that callback.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.ViewModels.Wizard;

public abstract class BaseWizardItemViewModel : BaseNavigationViewModel, IWizardItemViewModel
{
    private string? _title;
    private string? _subtitle;

    protected BaseWizardItemViewModel(ILogger<BaseWizardItemViewModel> logger, IUiContext uiContext) : base(logger, uiContext) { }

    public string Title
    {
        // Declared non-null, but returns null until a subclass assigns a title.
        get => _title!;
        protected set => SetProperty(ref _title, value);
    }

    public string? Subtitle
    {
        get => _subtitle!;
        protected set => SetProperty(ref _subtitle, value);
    }

    /// <summary>
    /// GoBackCommand is not declared here, so through the interface it stays null and the dialog
    /// falls back to its region history for back.
    /// </summary>
    public virtual ICommand? CloseCommand => null;
    public virtual bool IsPublicFacing => false;
    public virtual DialogType DialogType => DialogType.FullHeight;
    public virtual bool HasDetailBar => false;

    private object? _tag;
    public object? Tag => _tag;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        _tag = p.Get<object>("DialogTag");
    }

    /// <summary>
    /// Closes the whole wizard dialog through the dialog service extension, not just this step.
    /// </summary>
    public virtual void CloseWizard() => _uiContext.DialogService.CloseWizard();
}

public abstract class BaseWizardItemViewModel<TResult> : BaseWizardItemViewModel
{
    protected Action<TResult>? Action;

    protected BaseWizardItemViewModel(ILogger<BaseWizardItemViewModel<TResult>> logger, IUiContext uiContext) : base(logger, uiContext) { }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        Action = p.Get<Action<TResult>>("WizardAction");
    }

    private ActionCommand? _completeCommand;
    /// <summary>
    /// Created once on first read; the command consults CanComplete, and RaiseCanCompleteChanged
    /// asks it to query CanComplete again.
    /// </summary>
    public virtual ActionCommand CompleteCommand => _completeCommand ??= new ActionCommand(Complete, CanComplete);

    protected abstract TResult GetResult();

    protected virtual void Complete()
    {
        // The result is computed even when no callback was passed, and is then discarded.
        var r = GetResult();
        Action?.Invoke(r);
    }

    protected virtual bool CanComplete() => true;

    /// <summary>
    /// Call this whenever state read by CanComplete changes, so bound buttons update their enabled
    /// state.
    /// </summary>
    protected void RaiseCanCompleteChanged() => CompleteCommand?.RaiseCanExecuteChanged();
}

public abstract class BaseWizardItemViewModel<TInput, TResult> : BaseWizardItemViewModel<TResult>
{
    protected TInput? Input;

    protected BaseWizardItemViewModel(ILogger<BaseWizardItemViewModel<TInput, TResult>> logger, IUiContext uiContext) : base(logger, uiContext) { }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        Input = p.Get<TInput>("WizardInput");
        // Runs on every navigation to the step, not only the first, after the tag and callback are
        // stored.
        OnInputLoaded(Input!);
    }

    protected abstract void OnInputLoaded(TInput input);
}
