/*
 * Tracks the CAD part of signing out and reports it as a SignOutState that the sign-out flow can
 * watch through StateChanged and IsComplete. The caller begins with TryStartSignOut and cancels
 * with NotifyStopSignOut. Both feed UpdateState, which also runs on the UI dispatcher whenever the
 * session's CAD state changes. UpdateState turns the CAD state, the signing-out flag and the
 * chosen book-off option into a state, and while the unit is awaiting book-off it starts one
 * BookOffAsync call. Incident and pending-transaction events only refresh the assigned-incident
 * warning and the change-status command. Destroy removes the three event subscriptions made in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.App.ViewModels.Cad.Properties;

namespace Pelravel.Responder.App.ViewModels.Cad.SignOut;

public class CadSignOutAwareViewModel : BaseLoggingViewModel, ISignOutAware
{
    public event EventHandler? StateChanged;

    private readonly ICadService _cadService;
    private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
    private readonly ICadCurrentSession _currentSession;

    private SignOutState _state;
    private CadBookOffOption _selectedOption;
    private bool _isSigningOut;
    /// <summary>
    /// Guards against starting a second BookOffAsync while one is still awaiting; set at the start
    /// of BookOffAsync and cleared in its finally block.
    /// </summary>
    private bool _isBookingOff;
    private string? _errorMessage;
    /// <summary>
    /// When set, sign-out finishes without booking off, exactly as if NoBookOff were selected;
    /// NotifyStopSignOut resets it.
    /// </summary>
    private bool _skipRequested;
    private ActionCommandBase? _changeStatusCommand;

    public CadSignOutAwareViewModel(ILogger<CadSignOutAwareViewModel> logger, ICadService cadService, ICurrentUnitUpdateService currentUnitUpdateService, IUiContext uiContext) : base(logger, uiContext)
    {
        _cadService = cadService;
        _currentUnitUpdateService = currentUnitUpdateService;
        // EndSession is the default, so the assigned-incident warning can show before the user
        // picks an option.
        _selectedOption = CadBookOffOption.EndSession;
        _currentSession = cadService.CurrentSession;
        _currentSession.CadStateChanged += UpdateSignOutStateOnCadStateChanged;
        _cadService.CurrentIncidentChanged += RefreshAssignedIncidentWarning;
        _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += RefreshAssignedIncidentWarning;
        // _isSigningOut is still false here, so this gives Pending, InProgress for
        // BookingOff, or Complete for BookedOff and Unloaded.
        UpdateState();
    }
    /// <summary>
    /// Created on first use so RefreshAssignedIncidentWarning can re-query its can-execute; the
    /// command is disabled while the unit update service reports an update in progress.
    /// </summary>
    public ICommand ChangeStatusCommand => _changeStatusCommand ??= CreateCommand(UserAction.ChangeCadStatus3, ChangeStatus, () => !IsChangeStatusBusy, true);
    /// <summary>
    /// True only when the current unit has an assigned incident and EndSession is selected;
    /// choosing NoBookOff hides it, and a null anywhere along the session-to-incident chain gives
    /// false.
    /// </summary>
    public bool ShowAssignedIncidentWarning => _currentSession.Session?.CurrentUnit?.Unit?.AssignedIncidents?.AssignedIncident != null && SelectedOption == CadBookOffOption.EndSession;
    public bool IsChangeStatusBusy => _currentUnitUpdateService.IsUpdateInProgress;
    public int Order => 200;
    public bool IsSigningOut
    {
        get => _isSigningOut;
        private set => SetProperty(ref _isSigningOut, value);
    }
    public SignOutState State
    {
        get => _state;
        private set
        {
            // StateChanged and the IsComplete notification are raised only when the value actually
            // changes.
            if (SetProperty(ref _state, value))
            {
                StateChanged?.Invoke(this, EventArgs.Empty);
                RaisePropertyChanged(nameof(IsComplete));
            }
        }
    }
    public bool IsComplete => State == SignOutState.Complete;
    public IReadOnlyList<CadBookOffOption> Options => CadBookOffOption.All;
    public CadBookOffOption SelectedOption
    {
        get => _selectedOption;
        set
        {
            // The warning depends on the option, so it is re-notified whenever the option changes.
            if (SetProperty(ref _selectedOption, value))
            {
                RaisePropertyChanged(nameof(ShowAssignedIncidentWarning));
            }
        }
    }
    public string? ErrorMessage
    {
        get => _errorMessage;
        private set => SetProperty(ref _errorMessage, value);
    }

    /// <summary>
    /// The skip request is cleared as well, so a later TryStartSignOut without skip books off again
    /// according to SelectedOption.
    /// </summary>
    public void NotifyStopSignOut()
    {
        IsSigningOut = false;
        _skipRequested = false;
        UpdateState();
    }
    /// <summary>
    /// Returns false only when UpdateState set an error before returning. Examples are a failed
    /// last result in the default branch, or BookOffAsync throwing before its first await. A
    /// book-off that throws later is reported through State and ErrorMessage instead.
    /// </summary>
    public bool TryStartSignOut(bool skipRequested)
    {
        IsSigningOut = true;
        _skipRequested = skipRequested;
        ClearError();
        UpdateState();
        return ErrorMessage == null;
    }
    private void RefreshAssignedIncidentWarning(object? sender, EntityChangeArgs<ICadIncident> e)
    {
        RefreshAssignedIncidentWarning();
    }
    private void RefreshAssignedIncidentWarning(object? sender, EventArgs e)
    {
        RefreshAssignedIncidentWarning();
    }
    private void RefreshAssignedIncidentWarning()
    {
        // Posts the notifications to the UI dispatcher instead of raising them on the thread that
        // fired the event.
        _uiContext.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(ShowAssignedIncidentWarning));
                RaisePropertyChanged(nameof(IsChangeStatusBusy));
                _changeStatusCommand?.RaiseCanExecuteChanged();
            });
    }

    private void ChangeStatus()
    {
        _uiContext.ShowChangeStatusDialog();
    }
    /// <summary>
    /// UpdateState is likewise run through the dispatcher, not on the thread that raised the CAD
    /// state change.
    /// </summary>
    private void UpdateSignOutStateOnCadStateChanged(object? sender, CadState e)
        => _uiContext.DispatchService.InvokeAsync(UpdateState);
    private void UpdateState()
    {
        var isSigningOut = _isSigningOut;
        var cadState = _currentSession.CadState;
        var lastResult = _currentSession.GetLastResult();
        // Skipping is decided once per call, from either the caller's request or the NoBookOff
        // option.
        var skipBookOff = _skipRequested || _selectedOption == CadBookOffOption.NoBookOff;

        switch (cadState)
        {
            // Example: while signing out, EndSession gives InProgress, and NoBookOff or a skip
            // request gives Complete. When not signing out, the result is Pending.
            case CadState.BookingOn:
                State = isSigningOut
                    ? skipBookOff
                        ? SignOutState.Complete
                        : SignOutState.InProgress
                    : SignOutState.Pending;
                break;
            case CadState.BookedOn:
                if (!isSigningOut)
                {
                    State = SignOutState.Pending;
                    return;
                }

                if (skipBookOff)
                {
                    State = SignOutState.Complete;
                    return;
                }

                // A new attempt starts when the state is Pending or Error, or whenever the
                // session's last result is missing or successful. Only a failed last result while
                // InProgress or Complete shows that result's message instead. StartBookOff ignores
                // the request if a book-off is already running.
                switch (State)
                {
                    case SignOutState.Pending or SignOutState.Error:
                    case { } when lastResult == null || lastResult.Success:
                        StartBookOff(cadState);
                        break;
                    default:
                        DisplayError(lastResult.ToErrorMessage(true));
                        break;
                }

                break;
            // BookingOff counts as InProgress even when no sign-out has been started.
            case CadState.BookingOff:
                State = SignOutState.InProgress;
                break;
            case CadState.Unloaded:
            // Once booked off or unloaded, the CAD part of sign-out is treated as
            // Complete.
            case CadState.BookedOff:
                State = SignOutState.Complete;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void StartBookOff(CadState cadState)
    {
        // Both refusals only log, so repeated UpdateState calls while a book-off is awaiting start
        // nothing new.
        if (cadState == CadState.BookedOn)
        {
            if (!_isBookingOff)
            {
                // The task is discarded; BookOffAsync catches its own exceptions and turns them
                // into DisplayError.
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
            State = SignOutState.InProgress;
            // The selected option's KeepUnitActive decides how the unit books off.
            // ConfigureAwait(true) resumes on the captured context, so the property setters below
            // run where the call began.
            var result = await _currentSession.Session!.BookOffAsync(SelectedOption.KeepUnitActive).ConfigureAwait(true);
            // A failed result is only logged here and State stays InProgress; it is shown as an
            // error if UpdateState later runs and GetLastResult returns that failed result.
            if (!result.Success)
            {
                _logger.LogWarning("Displaying cad book off error {cadErrorCode}", result.ErrorCode);
                return;
            }
            ClearError();
            State = SignOutState.Complete;
            _logger.LogInformation("Booked off CAD successfully");
        }
        catch (Exception e)
        {
            DisplayError(Resources.CAD_UnexpectedBookOffError);
            _logger.LogError(e, "Unexpected error booking off CAD");
        }
        finally
        {
            // Cleared in finally so a later UpdateState can start another attempt after success,
            // failure or an exception.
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
        State = SignOutState.Error;
    }
    /// <summary>
    /// Removes the handlers added in the constructor; until then the session and services hold
    /// references to this instance and keep dispatching updates to it.
    /// </summary>
    public void Destroy()
    {
        _currentSession.CadStateChanged -= UpdateSignOutStateOnCadStateChanged;
        _cadService.CurrentIncidentChanged -= RefreshAssignedIncidentWarning;
        _currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= RefreshAssignedIncidentWarning;
    }
}
