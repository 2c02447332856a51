/*
 * Wizard step that lets the user pick one of a victim's email fields for a receipt. On navigation
 * it reads the shared VictimReceiptData parameter, asks magic mode to close for the form that owns
 * the victim field, and fills the header text. GetFields offers only the victim's child fields
 * bound to the email-address workflow item whose value holds a valid email. ChooseField stores the
 * picked field in the receipt data and moves to the next victim issue step. ResetField clears the
 * stored email.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class ChooseVictimEmailViewModel : BaseChooseTextFieldViewModel
{
    private readonly IUiContext _uiContext;
    /// <summary>
    /// Taken from the receipt data on navigation; GetFields and the subtitle both read from it, so
    /// they need OnNavigatedTo to have run first.
    /// </summary>
    private ICompositeField _victim;
    private VictimReceiptData _victimReceiptData;

    public ChooseVictimEmailViewModel(IUiContext uiContext, IFormViewModelContext formViewModelContext) : base(
        formViewModelContext)
    {
        _uiContext = uiContext;
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
        _victim = _victimReceiptData.Victim;
        // Close the original entity/magic mode
        _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(_victim.GetFormFromField()?.Id));
        Title = Resources.Records_SelectVictimEmail;
        Subtitle = _victim.GetItemTitle();
        SelectHint = Resources.Records_SelectEmail;
        Icon = "IconMailUnread";
        // Title, subtitle, hint and icon are set before the base handler runs, so any base
        // navigation logic already sees them.
        base.OnNavigatedTo(region, p);
    }

    protected override void ResetField()
    {
        _victimReceiptData.ResetEmail();
    }

    protected override IEnumerable<IPrimitiveField> GetFields()
    {
        // Fields bound to the email-address workflow item but holding an invalid or empty email
        // are filtered out and never offered.
        return _victim.GetChildWorkflowFields(WorkflowBindingItem.EmailAddress)
            .Where(x => x.ContainsValidEmail());
    }

    protected override void ChooseField(TextFieldViewModel field)
    {
        if (field == null)
        {
            // A null selection is ignored: nothing is stored and no navigation happens.
            return;
        }

        // The email is written into the same VictimReceiptData object that is then passed on, so
        // the next step receives it along with the victim.
        _victimReceiptData.SetEmail(field.Field);
        _uiContext.NavigateNextVictimIssueViewModel(_victimReceiptData);
    }
}
