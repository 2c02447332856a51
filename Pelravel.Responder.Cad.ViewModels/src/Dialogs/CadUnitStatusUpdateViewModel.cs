/*
 * Runs the modal dialog for changing the current unit's status. On navigation it takes the update
 * info from the parameters, builds a unit status form, and wraps the form's status field in a
 * searchable field view model placed first in Fields. The title shows the current unit's call sign
 * and status and is refreshed on the UI dispatcher whenever the current unit changes. The submit
 * label follows the selected status. Submitting converts the form to a DTO, hands it to the unit
 * update service and closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadUnitStatusUpdateViewModel : BaseSimpleFormViewModel<ICadUnitStatusForm>, ICadWizardDialog
{
    private readonly ICadFormFactory _formFactory;
    private readonly ICadService _cadService;
    private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
    private readonly ICadCodedValueSource _codedValueSource;

    public CadUnitStatusUpdateViewModel(
        ILogger<CadUnitStatusUpdateViewModel> logger,
        IFormViewModelContext formViewModelContext,
        ICadFormFactory formFactory,
        ICadService cadService,
        ICurrentUnitUpdateService currentUnitUpdateService,
        ICadCodedValueSource codedValueSource,
        ICadBookOffAction bookOffAction) : base(logger, formViewModelContext)
    {
        BookOffAction = bookOffAction;
        _formFactory = formFactory;
        _cadService = cadService;
        _currentUnitUpdateService = currentUnitUpdateService;
        _codedValueSource = codedValueSource;

        _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
    }
    
    public override bool HasDetailBar => true;

    public override DialogType DialogType => DialogType.Modal;
    
    public ICadBookOffAction BookOffAction { get; }

    private CadUnitStatusFieldViewModel _unitStatus;

    public CadUnitStatusFieldViewModel UnitStatus
    {
        get => _unitStatus;
        private set => SetProperty(ref _unitStatus, value);
    }

    /// <summary>
    /// UnitStatus sits at index 0 of Fields and is shown separately, so it is left out here.
    /// </summary>
    public IEnumerable<IBaseFieldViewModel> DisplayFields =>
        Fields.Where(x => !Equals(x, UnitStatus));

    private string _submitLabel;

    public string SubmitLabel
    {
        get => _submitLabel;
        private set => SetProperty(ref _submitLabel, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The title and subtitle depend only on the current unit, so they are set before the form
        // is built.
        UpdateState();

        // The key must match the one the caller put into the navigation parameters.
        var updateInfo = p.Get<UnitStatusUpdate>("StatusUpdateInfo");
        var form = _formFactory.CreateUnitStatusForm(updateInfo);
        Initialise(form, true);
    }

    protected override void OnInitialiseForm(ICadUnitStatusForm form, bool activate)
    {
        base.OnInitialiseForm(form, activate);

        // UnitStatus must exist before UpdateSubmitLabel, which reads UnitStatus.Value.
        UnitStatus = new CadUnitStatusFieldViewModel(form.StatusField, this, Context, _codedValueSource);
        UnitStatus.Init();
        UnitStatus.Field.ValueChanged += StatusFieldOnValueChanged;
        UpdateSubmitLabel();

        // GetFormFields already excludes the status field, so inserting it here makes it appear
        // once, in first place.
        Fields.Insert(0, UnitStatus);
    }

    protected override void OnCloseForm(bool deactivate = true)
    {
        base.OnCloseForm(deactivate);

        // Guards the case where the form closes before OnInitialiseForm ever created UnitStatus.
        if (UnitStatus != null)
        {
            UnitStatus.Field.ValueChanged -= StatusFieldOnValueChanged;
            UnitStatus.Destroy();
        }
    }

    private void StatusFieldOnValueChanged(object sender, System.EventArgs e)
    {
        UpdateSubmitLabel();
    }

    private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<Cad.Services.Models.Unit.ICadUnit> e)
    {
        // UpdateState sets bound Title and Subtitle, so it is dispatched through the UI dispatch
        // service rather than run on the thread that raised the event.
        Context.UiContext.DispatchService.InvokeAsync(UpdateState);
    }
    
    private void UpdateState()
    {
        var unit = _cadService.CurrentUnit;
        if (unit != null)
        {
            // The status Code1 is null when the unit has no status, and it is then formatted as
            // empty.
            Title = string.Format(Resources.Cad_UnitStatusTitle, unit.CallSign, unit.Status?.Code1);
            // A null, empty or whitespace-only comment leaves no subtitle.
            Subtitle = !string.IsNullOrWhiteSpace(unit.LastUnitComment)
                ? unit.LastUnitComment
                : null;
        }
        else
        {
            Title = null;
            Subtitle = null;
        }
    }

    private void UpdateSubmitLabel()
    {
        // For example, a status with Code1 "AVL" gives the change-status format with "AVL"; with
        // no selection the unknown label is used.
        SubmitLabel = UnitStatus.Value != null
            ? string.Format(Resources.Cad_ChangeStatusTo, UnitStatus.Value.Code1)
            : Resources.Cad_ChangeStatusToUnknown;
    }

    protected override IEnumerable<IField> GetFormFields(ICadUnitStatusForm form)
    {
        // The status field is excluded so it is not built as a generic field besides the dedicated
        // UnitStatus.
        return form.Children.Where(x => !Equals(x, form.StatusField));
    }

    protected override void OnSubmit()
    {
        // The async method runs synchronously up to its first await, so Form.ToDto reads the form
        // before Close runs.
        SetUnitStatusAsync();

        Close();
    }

    private async Task SetUnitStatusAsync()
    {
        // Tags log entries with the user action; the scope is disposed when the method ends, after
        // the update completes.
        using var logScope = Logger.NewScope(x => x.UserAction(UserAction.SetCadUnitStatus));

        var updateInfo = Form.ToDto();
        await _currentUnitUpdateService.UpdateUnitStatusAsync(updateInfo);
    }

    public override void Destroy()
    {
        base.Destroy();

        // Unsubscribes so the service no longer calls UpdateState on this destroyed dialog.
        _cadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
        BookOffAction?.Destroy();

        // The null-conditional call covers the case where no form was ever initialised.
        UnitStatus?.Destroy();
    }
}
