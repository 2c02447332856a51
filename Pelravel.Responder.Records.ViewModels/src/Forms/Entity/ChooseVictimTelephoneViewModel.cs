/*
 * Lets the user pick one of a victim's telephone fields while issuing a victim receipt. On
 * navigation it reads the shared VictimReceiptData passed between the wizard steps and asks for
 * magic mode to close on the victim's form. It also sets the header texts before handing over to
 * the base class. The overrides below supply the candidate fields and handle resetting or
 * choosing. Choosing writes the telephone into the shared data and moves on to the issue step.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class ChooseVictimTelephoneViewModel : BaseChooseTextFieldViewModel
{
    private readonly IUiContext _uiContext;
    private ICompositeField _victim;
    private VictimReceiptData _victimReceiptData;

    public ChooseVictimTelephoneViewModel(IUiContext uiContext, IFormViewModelContext formViewModelContext)
        : base(formViewModelContext)
    {
        _uiContext = uiContext;
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // The key has to match the one the navigating step used. _victim and every later override
        // depend on this data being present.
        _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
        _victim = _victimReceiptData.Victim;

        var victimForm = _victim.GetFormFromField();
        // When the victim has no form, the close request is published with a null id.
        _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(victimForm?.Id));

        Title = Resources.Records_SelectVictimTelephone;
        Subtitle = _victim.GetItemTitle();
        SelectHint = Resources.Records_SelectTelephone;
        Icon = "IconCall";

        // The header properties are assigned before base.OnNavigatedTo, so they are already in
        // place when the base navigation logic runs.
        base.OnNavigatedTo(region, p);
    }

    protected override IEnumerable<IPrimitiveField> GetFields()
    {
        // Only child fields bound to the Telephone workflow item that also hold a valid telephone
        // number are offered.
        return _victim.GetChildWorkflowFields(WorkflowBindingItem.Telephone).Where(x => x.ContainsValidTelephone());
    }

    protected override void ResetField()
    {
        _victimReceiptData.ResetTelephone();
    }

    protected override void ChooseField(TextFieldViewModel field)
    {
        // A null selection does nothing and does not navigate.
        if (field == null)
        {
            return;
        }

        // The telephone is stored on the shared data before navigating, so the next step receives
        // the same instance with the choice filled in.
        _victimReceiptData.SetTelephone(field.Field);
        _uiContext.NavigateNextVictimIssueViewModel(_victimReceiptData);
    }
}
