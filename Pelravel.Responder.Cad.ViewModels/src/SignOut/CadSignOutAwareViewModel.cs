/*
 * Decides how far one sign-out step has got by combining the CAD session's state, a skip flag and
 * the chosen book-off option into a SignOutState, and starts a book-off call when the unit is
 * idle. The host calls NotifyStartSignOut and NotifyStopSignOut, and each call reruns UpdateState,
 * as does every CAD state change once it is marshalled to the UI dispatcher. BookOffAsync runs one
 * call at a time, guarded by a flag, and ends in Complete on success or Error on an exception.
 * Incident and pending-transaction events only refresh the warning and change-status bindings.
 * Destroy detaches the three handlers the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Pelravel.Responder.Cad.ViewModels.SignOut;

public class CadSignOutAwareViewModel : ViewModelBase, ISignOutAware, IDestructible
{
    private readonly ILogger<CadSignOutAwareViewModel>   _logger;
    private readonly ICadService                         _cadService;
    private readonly ICurrentUnitUpdateService           _currentUnitUpdateService;
    private readonly IUiContext                          _uiContext;
    private readonly ICadCurrentSession                  _currentSession;
    private          SignOutState                        _state;
    private          CadBookOffOption                    _selectedOption;
    /// <summary>
    /// True between NotifyStartSignOut and NotifyStopSignOut; UpdateState reads it to decide
    /// whether any state past NotStarted applies for SignedOut and Idle.
    /// </summary>
    private          bool                                _isSigningOut;
    /// <summary>
    /// Set only while BookOffAsync runs, so repeated Idle passes through UpdateState don't start a
    /// second book-off call.
    /// </summary>
    private          bool                                _isBookingOff;
    private          string?                             _errorMessage;
    /// <summary>
    /// The caller's request to sign out without booking off; cleared on stop, so the next attempt
    /// depends on the selected option alone.
    /// </summary>
    private          bool                                _skipRequested;
    private          ActionCommand?                      _changeStatusCommand;

    public event EventHandler? StateChanged;

    public CadSignOutAwareViewModel(ILogger<CadSignOutAwareViewModel> logger,
                                    ICadService                       cadService,
                                    ICurrentUnitUpdateService         currentUnitUpdateService,
                                    IUiContext                        uiContext)
    {
        _logger                   = logger;
        _cadService               = cadService;
        _currentUnitUpdateService = currentUnitUpdateService;
        _uiContext                = uiContext;
        _selectedOption           = CadBookOffOption.EndSession;
        _currentSession           = cadService.CurrentSession;
        // Each subscription here is matched in Destroy; until then the session and services hold a
        // reference to this instance through their handlers.
        _currentSession.CadStateChanged += UpdateSignOutStateOnCadStateChanged;
        _cadService.CurrentIncidentChanged += RefreshAssignedIncidentWarning;
        _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += RefreshAssignedIncidentWarning;
        // Sets the first State before any event fires; with no sign-out under way, SignedOut and
        // Idle both give NotStarted.
        UpdateState();
    }

    public SignOutState State
    {
        get => _state;
        private set
        {
            // StateChanged and the IsComplete notification go out only on a real change, because
            // SetProperty returns false for an equal value.
            if (SetProperty(ref _state, value))
            {
                StateChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(IsComplete));
            }
        }
    }

    /// <summary>
    /// Created once and cached so RaiseCanExecuteChanged reaches the same instance the view bound
    /// to; it is disabled while a unit update is in progress.
    /// </summary>
    public ICommand ChangeStatusCommand => _changeStatusCommand ??= new ActionCommand(ChangeStatus, () => !IsChangeStatusBusy);

    /// <summary>
    /// True only when the unit has an assigned incident and EndSession is chosen; choosing any
    /// other option hides the warning.
    /// </summary>
    public bool ShowAssignedIncidentWarning => _currentSession.Session?.CurrentUnit?.Unit?.AssignedIncidents?.AssignedIncident != null 
                                               && SelectedOption == CadBookOffOption.EndSession;

    public bool IsChangeStatusBusy => _currentUnitUpdateService.IsUpdateInProgress;
    public int Order => 200;
    public bool IsSigningOut
    {
        get => _isSigningOut;
        private set => SetProperty(ref _isSigningOut, value);
    }
    public bool IsComplete => State == SignOutState.Complete;

    public IReadOnlyList<CadBookOffOption> Options => CadBookOffOption.All;

    public CadBookOffOption SelectedOption
    {
        get => _selectedOption;
        set
        {
            if (SetProperty(ref _selectedOption, value))
            {
                // The warning depends on the option, so its binding is refreshed whenever the
                // option changes.
                RaisePropertyChanged(nameof(ShowAssignedIncidentWarning));
            }
        }
    }

    public string? ErrorMessage
    {
        get => _errorMessage;
        private set => SetProperty(ref _errorMessage, value);
    }

    public void NotifyStopSignOut()
    {
        IsSigningOut    = false;
        _skipRequested = false;
        UpdateState();
    }

    public void NotifyStartSignOut(bool skipRequested)
    {
        IsSigningOut    = true;
        _skipRequested = skipRequested;
        // Clears the previous attempt's message before UpdateState recomputes the state.
        ClearError();
        UpdateState();
    }

    private void RefreshAssignedIncidentWarning(object sender, EntityChangeArgs<ICadIncident?> e)
    {
        RefreshAssignedIncidentWarning();
    }

    private void RefreshAssignedIncidentWarning(object? sender, EventArgs e)
    {
        RefreshAssignedIncidentWarning();
    }

    private void RefreshAssignedIncidentWarning()
    {
        // The events may come from other threads, so the notifications are sent through the
        // dispatcher; the returned task is not awaited.
        _ = _uiContext.DispatchService.InvokeAsync(() =>
                                                   {
                                                       RaisePropertyChanged(nameof(ShowAssignedIncidentWarning));
                                                       RaisePropertyChanged(nameof(IsChangeStatusBusy));
                                                       _changeStatusCommand?.RaiseCanExecuteChanged();
                                                   });
    }

    private void ChangeStatus()
    {
        _uiContext.ShowChangeStatusDialogAsync();
    }

    private void UpdateSignOutStateOnCadStateChanged(object? sender, CadState e)
    {
        // Runs UpdateState on the dispatcher so State and its bindings change on the UI thread.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        bool          signingOut = _isSigningOut; 
        CadState      cadState   = _currentSession.CadState;
        CadResult?    lastResult = _currentSession.GetLastResult();
        // Skipping applies when the caller asked for it or NoBookOff is selected; for example,
        // Idle plus signing out plus NoBookOff gives Complete with no book-off call.
        bool          skip       = _skipRequested || SelectedOption == CadBookOffOption.NoBookOff;
        switch (cadState)
        {
            case CadState.SignedOut:
                if (!signingOut)
                    State = SignOutState.NotStarted;
                else
                    State = skip ? SignOutState.Complete : SignOutState.InProgress;
                break;

            case CadState.Idle:
                if (!signingOut)
                    State = SignOutState.NotStarted;
                else if (skip)
                    State = SignOutState.Complete;

                else if (State == SignOutState.NotStarted || State == SignOutState.Error || lastResult == null || lastResult.Success)
                {
                    StartBookOff(cadState);
                }
                else   // busy, error or cad state error
                {
                    // lastResult can't be null here, because a null result already satisfied the
                    // condition above.
                    DisplayError(lastResult.DisplayError());
                }
                break;

            case CadState.Incident:
                State = SignOutState.InProgress;    // wait for the unit operation to switch back to the idle state
                break;

            case CadState.SignOut:
            case CadState.ForcedSignOut:    // treat unit forced sign out as complete - cannot do any more cad operations from here
                State = SignOutState.Complete;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    private void StartBookOff(CadState cadState)
    {
        // Only Idle permits a book-off; UpdateState calls this only from its Idle case.
        if (cadState == CadState.Idle)
        {
            if (!_isBookingOff)
            {
                // The task is not awaited; BookOffAsync catches its own exceptions and resets the
                // guard itself.
                _ = BookOffAsync();
            }
            else
            {
                _logger.LogInformation("Could not start book off - book off already in progress");
            }
        }
        else
        {
            _logger.LogInformation("Could not start book off - inappropriate cad state {cadState}", cadState);
        }
    }

    private async Task BookOffAsync()
    {
        try
        {
            _logger.LogInformation("Booking off CAD from sign out");

            _isBookingOff = true;
            // InProgress is set before the await, so a CAD state change during the call sees the
            // book-off as running rather than NotStarted.
            State         = SignOutState.InProgress;

            // KeepUnitActive from the selected option tells the session whether the unit stays
            // active after booking off.
            CadResult bookOffResult = await _currentSession.Session!.BookOffAsync(SelectedOption.KeepUnitActive);

            if (!bookOffResult.Success)
            {
                _logger.LogWarning("Displaying cad book off error {cadErrorCode}", bookOffResult.ErrorCode);                
                DisplayError(bookOffResult.DisplayError());
                return;
            }

            ClearError();
            State = SignOutState.Complete;
            
            _logger.LogInformation("Booked off CAD successfully");
        }
        catch (Exception ex)
        {
            DisplayError(Resources.CAD_UnexpectedBookOffError);
            
            _logger.LogError(ex, "Unexpected error booking off CAD");
        }
        finally
        {
            // Resets the guard on every path, exceptions included, so a later Idle pass can try
            // again.
            _isBookingOff = false;
        }
    }

    private void ClearError()
    {
        ErrorMessage = null;
    }

    private void DisplayError(string message)
    {
        ErrorMessage = message;
        // Setting Error lets the next Idle pass in UpdateState start a fresh book-off.
        State        = SignOutState.Error;
    }

    public void Destroy()
    {
        // Removes the same handlers the constructor attached; each RefreshAssignedIncidentWarning
        // overload is picked by the event's delegate type, as it was when subscribing.
        _currentSession.CadStateChanged                               -= UpdateSignOutStateOnCadStateChanged;
        _cadService.CurrentIncidentChanged                            -= RefreshAssignedIncidentWarning;
        _currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= RefreshAssignedIncidentWarning;
    }
}
