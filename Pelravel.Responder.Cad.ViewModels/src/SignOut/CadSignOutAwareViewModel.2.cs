/*
 * Tracks whether the CAD session still has to be booked off during sign-out, and performs that
 * book-off. The view model listens to the session's CadStateChanged event and hands each change to
 * the UI dispatcher. There, OnCadStateChanged maps the CAD state to a SignOutState and raises
 * StateChanged whenever that state moves. NotifyStartSignOut runs the selected option: NoBookOff
 * completes straight away, and a book-off starts only while the session is Idle, otherwise waiting
 * for a later Idle change. Failures set ErrorMessage and the Stopped state through the dispatcher,
 * and Destroy removes the session subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.Cad.ViewModels.SignOut
{
    public class CadSignOutAwareViewModel
    // ReSharper disable once InheritdocConsiderUsage
    : ViewModelBase, ISignOutAware, IDestructible
    {
        private readonly ILogger<CadSignOutAwareViewModel> _logger;
        private readonly IUiContext _uiContext;
        private readonly ICadCurrentSession _currentSession;
        private SignOutState _state;
        private CadBookOffOption _selectedOption;
        private bool _isSigningOut;
        private string _errorMessage;
        /// <summary>
        /// Set by BookOffAsync and when the session reports Updating. A later Idle state with this
        /// still set is read as the end of a book-off attempt rather than a trigger for a new one.
        /// </summary>
        private bool _isBookOffInProgress;

        public CadSignOutAwareViewModel(
            ILogger<CadSignOutAwareViewModel> logger,
            ICadService cadService,
            IUiContext uiContext)
        {
            _logger = logger;
            _uiContext = uiContext;
            // EndSession is the option that takes effect if the user never picks one.
            _selectedOption = CadBookOffOption.EndSession;
            _currentSession = cadService.CurrentSession;

            _currentSession.CadStateChanged += UpdateSignOutStateOnCadStateChanged;
            // Sets the initial state synchronously on the constructing thread. Later changes
            // arrive through the dispatcher instead.
            OnCadStateChanged();
        }

        public event EventHandler StateChanged;

        /// <summary>
        ///     Gets the current state of the sign out process
        /// </summary>
        public SignOutState State
        {
            get => _state;
            private set
            {
                // StateChanged and the IsComplete notification fire only when the value actually
                // differs from the stored one.
                if (SetProperty(ref _state, value, nameof(State)))
                {
                    StateChanged?.Invoke(this, EventArgs.Empty);
                    RaisePropertyChanged(nameof(IsComplete));
                }
            }
        }

        public int Order => 200;

        public bool IsSigningOut
        {
            get => _isSigningOut;
            private set => SetProperty(ref _isSigningOut, value, nameof(IsSigningOut));
        }

        public bool IsComplete => State == SignOutState.Complete;

        public IReadOnlyList<CadBookOffOption> Options => CadBookOffOption.All;

        public CadBookOffOption SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value, nameof(SelectedOption));
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value, nameof(ErrorMessage));
        }

        private void UpdateSignOutStateOnCadStateChanged(object sender, CadState e)
        {
            // The event may be raised on any thread, so the evaluation is queued on the UI
            // dispatcher and not awaited.
            _uiContext.DispatchService.InvokeAsync(OnCadStateChanged);
        }

        private void OnCadStateChanged()
        {
            switch (_currentSession.CadState)
            {
                case CadState.NotLoggedIn:
                    {
                        State = SignOutState.Ready;
                        break;
                    }
                case CadState.Idle:
                    {
                        // Passes the session's last result text to DisplayError, which also moves
                        // the state to Stopped, and skips starting another book-off.
                        if (_isBookOffInProgress)
                        {
                            DisplayError(_currentSession.GetLastResult().DisplayError());
                            _isBookOffInProgress = false;

                            break;
                        }

                        // Outside sign-out, an Idle session just means sign-out can proceed.
                        if (!IsSigningOut)
                        {
                            State = SignOutState.Ready;
                            _isBookOffInProgress = false;
                        }

                        // During sign-out, Idle is the point at which a book-off that was deferred
                        // by a non-Idle state can finally start.
                        if (IsSigningOut)
                        {
                            StartSelectedOperation(CadState.Idle);
                        }

                        break;
                    }
                case CadState.Updating:
                    {
                        // The session is busy, so a book-off is treated as underway until it
                        // returns to Idle.
                        State = SignOutState.Pending;
                        _isBookOffInProgress = true;
                        break;
                    }
                case CadState.UnexpectedSessionLoss:
                case CadState.RefusedForMajorVersion:
                    {
                        // A lost or refused session leaves nothing to book off, so this step
                        // counts as done.
                        State = SignOutState.Complete;
                        _isBookOffInProgress = false;
                        break;
                    }
                default:
                    // Any other CadState throws; when reached through the dispatcher, the
                    // exception surfaces there.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void NotifyStopSignOut()
        {
            IsSigningOut = false;
        }

        public void NotifyStartSignOut()
        {
            IsSigningOut = true;
            // If the session is not Idle now, the state stays Pending until an Idle change
            // restarts the operation.
            StartSelectedOperation(_currentSession.CadState);
        }

        private void StartSelectedOperation(CadState cadState)
        {
            // Prevents booking off again once the step has already completed, including after
            // session loss.
            if (State == SignOutState.Complete)
            {
                _logger.LogInformation("No action required");
                return;
            }

            if (SelectedOption == CadBookOffOption.NoBookOff)
            {
                _logger.LogInformation("Remaining booked on to cad");
                State = SignOutState.Complete;
                return;
            }

            // Pending is set before the CAD state check, so a deferred book-off still shows as
            // pending.
            State = SignOutState.Pending;
            if (cadState == CadState.Idle)
            {
                // Fire-and-forget call; BookOffAsync catches every exception itself, so none are
                // lost unobserved.
                _ = BookOffAsync();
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
                _isBookOffInProgress = true;
                // The selected option decides whether the unit stays active after booking off.
                var bookOffResult = await _currentSession.Session.BookOffAsync(SelectedOption.KeepUnitActive);
                if (!bookOffResult.Success)
                {
                    DisplayError(bookOffResult.DisplayError());
                    _logger.LogWarning("Displaying cad book off error {cadErrorCode}", bookOffResult.ErrorCode);
                }
                else
                {
                    // Success only clears the error. The move to Ready or Complete comes from
                    // later session state changes.
                    ClearError();
                    _logger.LogInformation("Booked off CAD successfully");
                }
            }
            catch (Exception ex)
            {
                DisplayError(Resources.CAD_UnexpectedBookOffError);
                _logger.LogError(ex, "Unexpected error booking off CAD");
            }
            finally
            {
                // Cleared whether the call succeeded, failed or threw.
                _isBookOffInProgress = false;
            }
        }

        /// <summary>
        /// Dispatched so the property notification is raised on the UI thread.
        /// </summary>
        private void ClearError() => _uiContext.DispatchService.InvokeAsync(() => { ErrorMessage = null; });

        private void DisplayError(string message) =>
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                ErrorMessage = message;
                // Stopped tells the sign-out sequence that this step cannot finish without user
                // action.
                State = SignOutState.Stopped;
            });

        public void Destroy()
        {
            // Without this, the session keeps this view model alive and keeps dispatching state
            // changes to it.
            _currentSession.CadStateChanged -= UpdateSignOutStateOnCadStateChanged;
        }
    }
}
