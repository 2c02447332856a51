/*
 * Dialog for editing an existing incident's type and details. OnShown builds the details form from
 * the incident through the form factory and wraps it in an EditIncidentFormViewModel. Submitting
 * starts the incident's update details transaction with the form's DTO and then runs the base
 * submit handling.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class EditIncidentDetailsDialogViewModel : BaseEditIncidentFormDialogViewModel<EditIncidentFormViewModel, ICadIncidentDetailsForm>
{
    private readonly ICadFormFactory _editingService;

    public EditIncidentDetailsDialogViewModel(
        ILogger<EditIncidentDetailsDialogViewModel> logger,
        IUiContext uiContext,
        ICadFormFactory editingService)
        : base(logger, uiContext)
    {
        _editingService = editingService;

        Title = TextUtil.ToTitleCase(Properties.Resources.Cad_UpdateIncidentDetails);
    }

    protected override UserAction SubmitAction => UserAction.EditIncidentDetails;

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        var form = _editingService.CreateEditIncidentDetailForm(Incident);
        InitialiseForm(form);
    }

    protected override EditIncidentFormViewModel CreateSimpleForm(ICadIncidentDetailsForm form)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<EditIncidentFormViewModel, ICadIncidentDetailsForm>(form);
    }

    protected override void OnSubmit()
    {
        // The transaction is started before base.OnSubmit runs. CadEditingProgressViewModel and
        // the matching menu item follow the edit's progress through this transaction's
        // StatusChanged event.
        Incident.Transactions.UpdateDetailsTransaction.Execute(Form.ToDto());

        base.OnSubmit();
    }
}
