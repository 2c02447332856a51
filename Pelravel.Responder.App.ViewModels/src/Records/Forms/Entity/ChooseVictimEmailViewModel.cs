/*
 * Wizard step where the officer picks which of a victim's e-mail addresses receives the receipt.
 * The shared VictimReceiptData arrives through navigation. The candidates are the victim's
 * workflow e-mail fields that hold a valid address. The chosen field is written back into that
 * data before moving on, and leaving the step clears the stored e-mail again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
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
    public class ChooseVictimEmailViewModel : BaseChooseTextFieldViewModel
    {
        private ICompositeField _victim;
        private VictimReceiptData _victimReceiptData;

        public ChooseVictimEmailViewModel(ILogger<ChooseVictimEmailViewModel> logger,
            IFormViewModelContext formViewModelContext) : base(logger, formViewModelContext)
        {
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // Everything up to the base call must be set first, because base.OnNavigatedTo calls
            // GetFields, which reads _victim.
            _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
            _victim = _victimReceiptData.Victim;
            // Asks for MagicMode to close for the form that owns the victim; the id passed is null
            // when the field yields no form.
            _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(_victim.GetFormFromField()?.Id));

            Title = Resources.Records_SelectVictimEmail;
            Subtitle = _victim.GetItemTitle();
            SelectHint = Resources.Records_SelectEmail;
            Icon = "IconMailUnread";
            base.OnNavigatedTo(region, p);
        }

        protected override void ResetField()
        {
            _victimReceiptData.ResetEmail();
        }

        protected override IEnumerable<IPrimitiveField> GetFields()
        {
            // Only fields bound to the victim e-mail path are considered, and any that fail
            // ContainsValidEmail are left out of the list.
            return _victim.GetChildWorkflowFields(WorkflowBindingItem.VictimEmail)
                .Where(x => x.ContainsValidEmail());
        }

        protected override void ChooseField(TextFieldViewModel field)
        {
            // A null selection does nothing and the step stays open.
            if (field != null)
            {
                _victimReceiptData.SetEmail(field.Field);
                // The same receipt data object is passed on, so the next step sees the e-mail just
                // set.
                _uiContext.NavigateNextVictimIssueViewModel(_victimReceiptData);
            }
        }
    }
}
