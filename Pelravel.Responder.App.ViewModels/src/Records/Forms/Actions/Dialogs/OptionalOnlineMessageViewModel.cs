/*
 * A dialog shown before an optional online submit. On show it takes the form and two callbacks
 * from the navigation parameters, starts online validation and follows its progress. The state
 * moves between checking, errors found and no errors found. Each change rebuilds the buttons and
 * re-checks whether review is enabled. Continue or review runs the matching callback and leaves
 * validation running. Cancel, or any other way of closing, keeps the stop flag set, so Destroy
 * stops validation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Threading;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;

public class OptionalOnlineMessageViewModel : BaseDialogViewModel, IDestructible
{
    private IForm? _form;
    private readonly ActionCommandBase _cancelCommand, _continueCommand, _completeCommand;
    private Action? _continueAction, _completeAction;
    private bool _stopOnlineValidation;
    private OnlineValidationState _onlineValidationState;

    public OptionalOnlineMessageViewModel(
        ILogger<OptionalOnlineMessageViewModel> logger,
        IUiContext uiContext) : base(logger, uiContext)
    {
        // Starts set, so any close other than Continue or Complete stops validation in Destroy.
        _stopOnlineValidation = true;
        _cancelCommand = CreateCommand(UserAction.ClickValidationErrorCancelBtn, Cancel);
        _continueCommand = CreateCommand(UserAction.ClickValidationErrorsOption1Btn, Continue);
        _completeCommand = CreateCommand(UserAction.ClickValidationErrorsOption2Btn, Complete, CanComplete);
        Title = Resources.Records_OnlineValidationTitle;
    }

    public OnlineValidationState OnlineValidationState
    {
        get => _onlineValidationState;
        private set
        {
            // Only a real change rebuilds the buttons, because SetProperty returns false when the
            // value is unchanged.
            if (SetProperty(ref _onlineValidationState, value))
            {
                RaisePropertyChanged(nameof(Buttons));
                _completeCommand.RaiseCanExecuteChanged();
            }
        }
    }

    public IEnumerable<MessageDialogButton> Buttons
    {
        get
        {
            // The default button reads continue only when no errors were found. While checking, or
            // after errors, it offers to finish in the records system, and it runs the same
            // continue command in every case.
            yield return MessageDialogButton.DefaultButton(
                OnlineValidationState == OnlineValidationState.NoErrorsFound
                    ? Resources.Records_ContinueBtn
                    : Resources.Records_FinishInRms,
                _continueCommand);
            // Bound to the complete command, so review is enabled only in the errors-found state.
            yield return MessageDialogButton.SecondaryButton(Resources.Records_ReviewValidationErrors, _completeCommand);
            yield return MessageDialogButton.ActionButton(Resources.Records_Cancel, _cancelCommand);
        }
    }
    
    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        // These keys must match the ones set by ShowOptionalOnlineMagicModeMessage. Both actions
        // are later invoked with the null-forgiving operator.
        _form = p.Get<IForm>("form");
        _continueAction = p.Get<Action>("ContinueAction");
        _completeAction = p.Get<Action>("CompleteAction");
        _form.OnlineValidationManager.StateChanged += OnlineValidationManagerOnStateChanged;
        // Called right after starting validation, so the dialog shows the manager's current state
        // without waiting for the first event.
        _form.OnlineValidationManager.StartOnlineValidation();
        UpdateState();
    }

    private void Cancel()
    {
        _stopOnlineValidation = true;
        Close();
    }

    private void Continue()
    {
        _continueAction!.Invoke();
        // Cleared after the callback, so Destroy leaves validation running for the next step.
        _stopOnlineValidation = false;
        Close();
    }

    private bool CanComplete()
    {
        return OnlineValidationState == OnlineValidationState.ErrorsFound;
    }

    public void Complete()
    {
        _completeAction!.Invoke();
        _stopOnlineValidation = false;
        Close();
    }

    private void OnlineValidationManagerOnStateChanged(object? sender, EventArgs e)
    {
        // Passes the update to the dispatch service instead of changing bound properties inside
        // the manager's event.
        _uiContext.DispatchService.InvokeAsync(UpdateState, CancellationToken.None);
    }

    private void UpdateState()
    {
        // Pending comes first, so a form still being validated shows checking even if
        // HasOnlineErrors is already true.
        if (_form!.OnlineValidationManager.IsPendingOnlineValidation)
        {
            OnlineValidationState = OnlineValidationState.CheckingForErrors;
        }
        else if (_form.OnlineValidationManager.HasOnlineErrors)
        {
            OnlineValidationState = OnlineValidationState.ErrorsFound;
        }
        else
        {
            OnlineValidationState = OnlineValidationState.NoErrorsFound;
        }
    }

    public void Destroy()
    {
        // Always unsubscribes. Validation is stopped unless Continue or Complete cleared the flag.
        _form!.OnlineValidationManager.StateChanged -= OnlineValidationManagerOnStateChanged;
        if (_stopOnlineValidation)
        {
            _form.OnlineValidationManager.StopOnlineValidation();
        }
    }
}
