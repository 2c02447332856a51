/*
 * Runs the full-screen status dialog. OnShown refreshes the title and subtitle from the current
 * unit, then builds a form from the "StatusUpdateInfo" navigation parameter and initialises it.
 * InitialiseForm hooks the status field's ValueChanged event so the submit label follows the
 * chosen status. Status changes and current-unit changes both queue their updates through the
 * dispatch service. Submitting starts the status update and closes the dialog, and Destroy removes
 * both event handlers and destroys the book-off action.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;

namespace Pelravel.Responder.App.ViewModels.Cad.Session;

public class CadUnitStatusUpdateViewModel : BaseSimpleFormDialogViewModel<CadUnitStatusFormViewModel, ICadUnitStatusForm>
{
    private readonly ICadFormFactory _formFactory;
    private readonly ICadService _cadService;
    private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
    private string _subtitle;
    private string _submitButtonLabel;

    public CadUnitStatusUpdateViewModel(
        ILogger<CadUnitStatusUpdateViewModel> logger,
        IUiContext uiContext,
        ICadFormFactory formFactory,
        ICadService cadService,
        ICurrentUnitUpdateService currentUnitUpdateService,
        ICadBookOffAction bookOffAction)
        : base(logger, uiContext)
    {
        BookOffAction = bookOffAction;

        _formFactory = formFactory;
        _cadService = cadService;
        _currentUnitUpdateService = currentUnitUpdateService;

        // The handler stays attached until Destroy removes it, so Destroy must be called to detach
        // the dialog from the service.
        _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
    }

    protected override UserAction SubmitAction => UserAction.CadSetLocalUnitStatus;

    /// <summary>
    /// Only UpdateSubmitLabel writes the backing field, so the label stays null until a form has
    /// been initialised.
    /// </summary>
    public override string SubmitButtonLabel => _submitButtonLabel;

    public string Subtitle
    {
        get => _subtitle;
        private set => SetProperty(ref _subtitle, value);
    }

    public override DialogType DialogType => DialogType.FullSize;

    public ICadBookOffAction BookOffAction { get; }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // Runs before the form is built, because the title and subtitle come from the current unit
        // and not from the form.
        UpdateState();

        var statusUpdateInfo = p.Get<UnitStatusUpdate>("StatusUpdateInfo");
        var unitStatusForm = _formFactory.CreateUnitStatusForm(statusUpdateInfo);

        InitialiseForm(unitStatusForm);
    }

    protected override void InitialiseForm(ICadUnitStatusForm form)
    {
        base.InitialiseForm(form);

        // If the status view model or its field is missing, no handler is attached and the label
        // uses the unknown text.
        if (SimpleForm?.UnitStatus?.Field is not null)
        {
            SimpleForm.UnitStatus.Field.ValueChanged += StatusFieldOnValueChanged;
        }

        // Called directly so the label is correct before any value change happens.
        UpdateSubmitLabel();
    }

    protected override CadUnitStatusFormViewModel CreateSimpleForm(ICadUnitStatusForm form)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CadUnitStatusFormViewModel, ICadUnitStatusForm>(form);
    }

    private void StatusFieldOnValueChanged(object sender, EventArgs e)
    {
        // The update is queued through the dispatch service rather than run inline in the event.
        _uiContext.DispatchService.InvokeAsync(UpdateSubmitLabel);
    }

    private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        var unit = _cadService.CurrentUnit;
        if (unit is not null)
        {
            // A null Status passes null as the second argument, which string.Format renders as
            // empty text.
            Title = string.Format(Resources.Cad_UnitStatusTitle, unit.CallSign, unit.Status?.Code1);
            // A whitespace-only comment becomes null, so no blank subtitle is shown.
            Subtitle = !string.IsNullOrWhiteSpace(unit.LastUnitComment) ? unit.LastUnitComment : null;
        }
        else
        {
            Title = null;
            Subtitle = null;
        }
    }

    private void UpdateSubmitLabel()
    {
        // When a status is picked, its Code1 fills the change-to format; otherwise the unknown
        // label is used.
        var label = SimpleForm?.UnitStatus?.Value is not null
            ? string.Format(Resources.Cad_ChangeStatusTo, SimpleForm.UnitStatus.Value.Code1)
            : Resources.Cad_ChangeStatusToUnknown;

        // Notifies under the public property name because the overridden SubmitButtonLabel has no
        // setter of its own.
        SetProperty(ref _submitButtonLabel, label, nameof(SubmitButtonLabel));
    }

    protected override void OnSubmit()
    {
        HasSubmitted = true;

        SetUnitStatusAsync();
        Close();
    }

    private async Task SetUnitStatusAsync()
    {
        // The scope tags log entries written during the update with the submit action and ends
        // after the await.
        using (_logger.NewScope(s => s.UserAction(SubmitAction)))
        {
            var unitStatus = Form.ToDto();

            await _currentUnitUpdateService.UpdateUnitStatusAsync(unitStatus);
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        _cadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;

        // Mirrors the null checks in InitialiseForm, so the handler is removed only from a field
        // it could have been attached to.
        if (SimpleForm?.UnitStatus?.Field is not null)
        {
            SimpleForm.UnitStatus.Field.ValueChanged -= StatusFieldOnValueChanged;
        }

        BookOffAction?.Destroy();
    }
}
