/*
 * Runs the start-session dialog. Each time it is shown it builds a fresh book-on form and, in the
 * background, fills it from the session's saved booked-on unit status or else from the last
 * monitor-area booking, keeping whichever it used in _bookedOnParams. Submitting turns the form
 * into a DTO and books on, asking to remove the previous session only when the parameters differ
 * from the kept ones. A single CheckState step drives the busy indicator and closes the dialog
 * once the unit is booked on. It runs on construction, on show, at the start and end of prefill
 * and on every StateChanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Cad.Session
{
    public class CadBookOnViewModel : BaseSimpleFormDialogViewModel<CadBookOnFormViewModel, ICadBookOnForm>
    {
        private readonly ICadCurrentSession _currentSession;
        private readonly ICadBookOnFormFactory _cadBookOnFormFactory;
        private bool _isCheckingUnitStatus;
        private CadBookOnUserParams _bookedOnParams;

        public CadBookOnViewModel(ILogger<CadBookOnViewModel> logger, ICadService cadService, ICadBookOnFormFactory cadBookOnFormFactory,
            IUiContext uiContext, ICadBookOnStateViewModel bookOnState) : base(logger: logger, uiContext: uiContext, simpleForm: null)
        {
            Title = Resources.Cad_StartSession;
            _currentSession = cadService.CurrentSession;
            _cadBookOnFormFactory = cadBookOnFormFactory;
            BookOnState = bookOnState;
            // Removed again in Destroy, so a destroyed dialog stops reacting to book-on state
            // changes.
            BookOnState.StateChanged += BookOnStateOnStateChanged;

            // Runs before any form exists, so a unit that is already booked on makes the dialog
            // close straight away.
            CheckState();
        }
        protected override UserAction SubmitAction => UserAction.BookOn;

        public ICadBookOnStateViewModel BookOnState { get; }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            CheckState();
            // A new form is built on every show, so nothing from an earlier showing is kept except
            // what the prefill loads back from the session.
            ICadBookOnForm form = _cadBookOnFormFactory.CreateCadBookOnForm();
            InitialiseForm(form);
        }

        protected override void InitialiseForm(ICadBookOnForm form)
        {
            base.InitialiseForm(form);

            // Not awaited, so InitialiseForm returns before the saved state arrives; the checking
            // flag holds the busy indicator until the prefill finishes.
            FireAndForgetInitialiseFormState(SimpleForm);
        }

        protected override CadBookOnFormViewModel CreateSimpleForm(ICadBookOnForm form)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadBookOnFormViewModel, ICadBookOnForm>(form);
        }

        private void FireAndForgetInitialiseFormState(CadBookOnFormViewModel form)
        {
            _ = InitialiseFormStateAsync(form);
        }

        private async Task InitialiseFormStateAsync(CadBookOnFormViewModel form)
        {
            if (form == null)
            {
                return;
            }

            // Set before the await so CheckState shows busy. The on-duty field stays hidden until
            // a saved status decides it.
            UpdateCheckingUnitStatus(true);
            try
            {
                form.OnDutyField?.Hide();
                CadBookedOnUnitStatus savedUnitStatus = await _currentSession.GetBookedOnUnitStatusAsync();
                // A saved status counts only when its Key is set. The on-duty field shows on duty only
                // when an incident is assigned; for example, a null AssignedIncidentKey gives
                // Show(false).
                if (savedUnitStatus?.Key != null)
                {
                    _bookedOnParams = savedUnitStatus;
                    bool isOnDuty = savedUnitStatus.AssignedIncidentKey != null;
                    form.OnDutyField?.Show(isOnDuty);
                    form.Form?.LoadFromDto(savedUnitStatus);
                }
                else
                {
                    // Fallback when there is no keyed saved status. The form is left unfilled, and
                    // _bookedOnParams unchanged, when this also returns null.
                    CadBookedOnWithMonitorAreas bookedOnParams = _currentSession.GetBookedOnWithMonitorAreas();
                    if (bookedOnParams != null)
                    {
                        _bookedOnParams = bookedOnParams;
                        form.Form?.LoadFromDto(bookedOnParams);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error loading saved book-on state");
            }
            finally
            {
                UpdateCheckingUnitStatus(false);
            }
        }

        protected override void OnSubmit()
        {
            FireAndForgetStartSession();
        }

        private void FireAndForgetStartSession()
        {
            _ = StartSessionAsync();
        }

        private async Task StartSessionAsync()
        {
            try
            {
                _logger.LogInformation("User pressed book on CAD button");
                CadBookedOnWithMonitorAreas bookOnParams = Form.ToDto();
                // For example, with nothing kept from prefill this is false. With kept parameters
                // that HaveBookOnParametersChanged reports as changed, it is true.
                var removePreviousSession = ShouldRemovePreviousSession(bookOnParams);
                await _currentSession.BookOnAsync(bookOnParams, removePreviousSession);
                // Success is read from the session's last result after the await, not from a
                // return value; a null result is logged as unsuccessful.
                CadResult result = _currentSession.GetLastResult();
                if (result != null && result.Success)
                {
                    _logger.LogEndUserActionSuccess("User successfully booked on");
                }
                else
                {
                    _logger.LogEndOperationWarning("User not successfully booked on");
                }
            }
            catch (Exception ex)
            {
                // The task is discarded by the caller, so this catch is the only place a book-on
                // exception is observed.
                _logger.LogEndUserActionFailure(ex, "Error booking on");
            }
        }

        private bool ShouldRemovePreviousSession(CadBookOnUserParams newState)
        {
            return _bookedOnParams != null && _bookedOnParams.HaveBookOnParametersChanged(newState);
        }

        private void BookOnStateOnStateChanged(object sender, EventArgs e)
        {
            CheckState();
        }

        private void UpdateCheckingUnitStatus(bool value)
        {
            _isCheckingUnitStatus = value;
            CheckState();
        }

        private void CheckState()
        {
            // Busy while the book-on state is busy, while prefill runs, or while there is no form.
            // The message is the book-on state's title only in the first case, otherwise null.
            if (BookOnState.IsBusy || _isCheckingUnitStatus || Form == null)
            {
                BusyIndicator.SetIsBusy(null, GetBusyMessage());
            }
            else
            {
                BusyIndicator.ResetIsBusy();
            }

            // Checked whether or not busy, so any path that calls CheckState closes the dialog
            // once booked on.
            if (BookOnState.IsBookedOn)
            {
                Close();
            }
        }

        private string GetBusyMessage()
        {
            if (!BookOnState.IsBusy)
            {
                return null;
            }
            return BookOnState.Title;
        }

        public override void Destroy()
        {
            base.Destroy();

            // Detached after the base teardown so the shared book-on state no longer holds this
            // dialog.
            BookOnState.StateChanged -= BookOnStateOnStateChanged;
        }
    }
}
