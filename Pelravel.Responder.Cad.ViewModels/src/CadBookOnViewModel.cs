/*
 * Provides the dialog for booking a user on to the CAD session. On navigation it creates the form
 * once, inserts an on-duty field after the role field, and then, without awaiting, asks the
 * session for the unit's booked-on status. It fills the form from that status, or otherwise from
 * the session's stored book-on parameters. CheckState recomputes the busy state when the book-on
 * state changes, when the status check starts or ends, and on navigation, and it closes the dialog
 * once the state reports booked on. Submitting sends the form's DTO to BookOnAsync, which drops
 * the previous session only when the booked-on values differ.
 */
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.ViewModels;

/// <summary>
/// The book on view model is a dialog designed to allow a user to book on with the CAD system.
/// </summary>
public class CadBookOnViewModel :
  BaseSimpleFormViewModel<ICadBookOnForm>
{
    private readonly ICadCurrentSession _currentSession;
    private readonly ICadBookOnFormFactory _cadBookOnFormFactory;
    /// <summary>
    /// Created in GenerateFields and set to null in OnCloseForm, so every use goes through a
    /// null-conditional call.
    /// </summary>
    private CadBookOnDutyFieldViewModel _onDutyField;
    private bool _isCheckingUnitStatus;
    /// <summary>
    /// Set only when the status check finds a booked-on unit; null means there is no earlier
    /// session to compare against.
    /// </summary>
    private CadBookOnUserParams _bookedOnParams;

    public CadBookOnViewModel(ILogger<CadBookOnViewModel> logger,
      ICadService cadService,
      ICadBookOnFormFactory cadBookOnFormFactory,
      IFormViewModelContext formViewModelContext,
      ICadBookOnStateViewModel bookOnState) :
      base(logger, formViewModelContext)
    {
        Title = Resources.Cad_StartSession;

        _currentSession = cadService.CurrentSession;
        _cadBookOnFormFactory = cadBookOnFormFactory;

        BookOnState = bookOnState;
        // Destroy removes this handler again.
        BookOnState.StateChanged += BookOnStateOnStateChanged;
        // Marks the view busy while Form is still null.
        CheckState();
    }

    public ICadBookOnStateViewModel BookOnState { get; }
    
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        CheckState();

        // An existing form is kept, so navigating again does not reload it.
        if (Form == null)
        {
            var bookOnForm = CreateBookOnForm();
            Initialise(bookOnForm);
            // Its exceptions are caught and logged inside InitialiseFormStateAsync.
            FireAndForgetInitialiseFormState(bookOnForm);
        }
    }

    private void FireAndForgetInitialiseFormState(ICadBookOnForm form)
    {
        InitialiseFormStateAsync(form);
    }

    private async Task InitialiseFormStateAsync(ICadBookOnForm form)
    {
        // Keeps the view busy for the whole check, and the finally block always clears it.
        UpdateCheckingUnitStatus(true);

        try
        {
            // Hidden while the status is unknown and shown again only when a booked-on unit is
            // found.
            _onDutyField?.Hide();

            var result = await _currentSession.GetBookedOnUnitStatusAsync();

            // A result with a key means the unit is already booked on; for example, a non-null
            // AssignedIncidentKey calls Show(true).
            if (result?.Key != null)
            {
                _bookedOnParams = result;
                var hasIncident = result.AssignedIncidentKey != null;
                _onDutyField?.Show(hasIncident);
                form.LoadFromDto(result);
            }
            else
            {
                var unitParams = _currentSession.BookOnParams?.UserParams;
                if (unitParams != null)
                {
                    form.LoadFromDto(unitParams);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error checking booked on unit status");
        }
        finally
        {
            UpdateCheckingUnitStatus(false);
        }
    }

    private ICadBookOnForm CreateBookOnForm()
    {
        return _cadBookOnFormFactory.CreateCadBookOnForm();
    }
    
    protected override IEnumerable<IField> GetFormFields(ICadBookOnForm form)
    {
        return form.Children;
    }
    
    protected override IList<IBaseFieldViewModel> GenerateFields(ICadBookOnForm form)
    {
        var fields = base.GenerateFields(form);
        // Adding one places the new field right after the role field; for example, a role field at
        // index 2 gives insert index 3.
        var roleFieldIndex = form.Children.IndexOf(form.RoleField) + 1;
        _onDutyField = new CadBookOnDutyFieldViewModel(this, Context);
        fields.Insert(roleFieldIndex, _onDutyField);

        return fields;
    }

    protected override void OnCloseForm(bool deactivate = true)
    {
        base.OnCloseForm(deactivate);
        _onDutyField = null;
        // Both are cleared so a later open builds a fresh field and does not compare against an
        // old status.
        _bookedOnParams = null;
    }

    public override bool CanSubmit()
    {
        return !IsBusy;
    }

    protected override void OnSubmit()
    {
        FireAndForgetStartSession();
    }

    private void FireAndForgetStartSession()
    {
        StartSessionAsync();
    }

    private async Task StartSessionAsync()
    {
        // Every log entry inside this block carries the BookingOn user action.
        using (Logger.NewScope(s => s.UserAction(UserAction.BookingOn)))
        {
            try
            {
                Logger.LogInformation("User pressed book on CAD button");

                var newState = Form.ToDto();
                var removePreviousSession = ShouldRemovePreviousSession(newState);
                await _currentSession.BookOnAsync(newState, removePreviousSession);

                // Success is read from the session's last result, and a failed result without an
                // exception logs nothing more.
                var result = _currentSession.GetLastResult();
                if (result != null && result.Success)
                {
                    Logger.LogEndUserActionSuccess("User successfully booked on");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and not rethrown.
                Logger.LogEndUserActionFailure(ex, "Error booking on");
            }
        }
    }

    /// <summary>
    /// Returns false when the status check found no booked-on unit.
    /// </summary>
    private bool ShouldRemovePreviousSession(CadBookOnUserParams newState)
    {
        // We only want to remove an existing session if they are booking on in a different state. If booking on in the same state then the
        // existing session will be resumed.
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

    /// <summary>
    /// Only the book-on state supplies a message, so a busy state caused by the status check or a
    /// missing form has a null message.
    /// </summary>
    private string GetBusyMessage() => !BookOnState.IsBusy ? null : BookOnState.Title;

    private void CheckState()
    {
        if (BookOnState.IsBusy || _isCheckingUnitStatus || Form == null)
        {
            SetIsBusy(GetBusyMessage());
        }
        else
        {
            ResetIsBusy();
        }

        // Runs whether or not the view is busy, so the dialog closes as soon as the state reports
        // booked on.
        if (BookOnState.IsBookedOn)
        {
            Close();
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        BookOnState.StateChanged -= BookOnStateOnStateChanged;
    }
}
