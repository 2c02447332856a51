/*
 * Wizard step for choosing the telephone number a victim's receipt is sent to, working the same
 * way as the e-mail step. It takes VictimReceiptData from navigation and lists the victim's
 * workflow telephone fields that pass ContainsValidTelephone. The chosen field is stored in that
 * data before moving on, and leaving the step resets the telephone.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class ChooseVictimTelephoneViewModel : BaseChooseTextFieldViewModel
    {
        private ICompositeField _victim;
        private VictimReceiptData _victimReceiptData;

        public ChooseVictimTelephoneViewModel(ILogger<ChooseVictimTelephoneViewModel> logger,
            IFormViewModelContext formViewModelContext) : base(logger,formViewModelContext)
        {
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // The receipt data and victim have to be in place before the base call at the end,
            // since the base immediately calls GetFields.
            _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
            _victim = _victimReceiptData.Victim;
            // Requests that MagicMode close for the victim's form; a field without a form gives a
            // null id.
            _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(_victim.GetFormFromField()?.Id));

            Title = Resources.Records_SelectVictimTelephone;
            Subtitle = _victim.GetItemTitle();
            SelectHint = Resources.Records_SelectTelephone;
            Icon = "IconCall";
            base.OnNavigatedTo(region, p);
        }

        protected override IEnumerable<IPrimitiveField> GetFields()
        {
            // Only fields under the victim telephone path are considered, and any that fail
            // ContainsValidTelephone are not offered.
            return _victim.GetChildWorkflowFields(WorkflowBindingItem.VictimTelephone)
                .Where(x => x.ContainsValidTelephone());
        }

        protected override void ResetField()
        {
            // Runs when the officer leaves this step, so a telephone picked earlier does not stay
            // in the receipt data.
            _victimReceiptData.ResetTelephone();
        }

        protected override void ChooseField(TextFieldViewModel field)
        {
            // Ignores a null selection, leaving the officer on this step.
            if (field != null)
            {
                _victimReceiptData.SetTelephone(field.Field);
                // The updated receipt data object itself moves forward, carrying the chosen
                // telephone.
                _uiContext.NavigateNextVictimIssueViewModel(_victimReceiptData);
            }
        }
    }
}
