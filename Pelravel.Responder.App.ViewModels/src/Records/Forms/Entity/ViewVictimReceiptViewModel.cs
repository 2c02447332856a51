/*
 * Provides the wizard page that shows an issued victim receipt. OnNavigatedTo reads the receipt
 * data and the ClosesOnIssue flag from the navigation parameters. It binds the shared workflow
 * view model so reissue works, then builds the displayed fields and the receipt URL and starts
 * sync tracking. For a new receipt it registers with the form's sync status summary and updates
 * SyncIndicator until Synced is reported, then unregisters. Receipts viewed as last-receipt data
 * start at Synced. Destroy unregisters and destroys the workflow view model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.App.ViewModels.Records.Forms.Util;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Collections.Generic;
using System.Windows.Input;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class ViewVictimReceiptViewModel : BaseWizardItemViewModel, ISyncStatusSummaryListener
    {
        private readonly IVictimReceiptUrlService _urlService;
        private readonly IVictimReceiptWorkflowViewModel _workflowVm;

        private bool _showReissue;
        private bool _showWebPortal;

        private ICompositeField _victim;
        private IVictimReceiptData _victimReceiptData;
        
        private IForm _form;
        
        private IEnumerable<DisplayFieldCollection> _fields;
        private string _receiptUrl;
        private bool _showEmail;
        private SyncStatus _syncIndicator;

        public ViewVictimReceiptViewModel(ILogger<ViewVictimReceiptViewModel> logger, IUiContext uiContext,
            IVictimReceiptUrlService urlService, IVictimReceiptWorkflowViewModel workflowVm)
            : base(logger, uiContext)
        {
            _urlService = urlService;
            _workflowVm = workflowVm;
        }

        public override bool IsPublicFacing => true;

        public bool ShowReissue
        {
            get => _showReissue;
            set => SetProperty(ref _showReissue, value);
        }

        /// <summary>
        /// Reuses the workflow view model's checked issue command, so an already issued receipt
        /// prompts the reissue warning first.
        /// </summary>
        public ICommand ReissueCommand => _workflowVm.IssueVictimReceiptCommand;

        /// <summary>
        /// Any status other than Synced counts as still sending.
        /// </summary>
        public bool IsSendingReceipt => SyncIndicator != SyncStatus.Synced;

        public SyncStatus SyncIndicator
        {
            get => _syncIndicator;
            private set
            {
                // IsSendingReceipt is derived from the indicator, so it is announced only when the
                // indicator actually changes.
                if (SetProperty(ref _syncIndicator, value))
                    RaisePropertyChanged(nameof(IsSendingReceipt));
            }
        }

        public bool ShowEmail
        {
            get => _showEmail;
            set => SetProperty(ref _showEmail, value);
        }

        public bool ShowWebPortal
        {
            get => _showWebPortal;
            set => SetProperty(ref _showWebPortal, value);
        }

        public IEnumerable<DisplayFieldCollection> Fields
        {
            get => _fields;
            set => SetProperty(ref _fields, value);
        }

        public string ReceiptUrl
        {
            get => _receiptUrl;
            set => SetProperty(ref _receiptUrl, value);
        }

        /// <summary>
        /// The ShowWebPortal setter does not announce Hint, so OnNavigatedTo raises it explicitly
        /// after setting the flags.
        /// </summary>
        public string Hint => ShowWebPortal 
            ? Properties.Resources.Records_VictimReceiptIssuedHintWebPortal 
            : Properties.Resources.Records_VictimReceiptIssuedHintEmailOnly;


        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            ShowReissue = p.Get<bool>("ClosesOnIssue");

            _victimReceiptData = p.Get<IVictimReceiptData>("VictimReceiptData");

            _victim = _victimReceiptData.Victim;

            // Binds the shared workflow view model to this victim, so ReissueCommand acts on the
            // same field and form.
            _workflowVm.Initialise(_victim);
            
            Title = Properties.Resources.Records_VictimReceipt;
            Subtitle = _victim.GetItemTitle();

            // Both flags must be set before GenerateFieldCollection, because the field iterator
            // reads them.
            ShowEmail = _victimReceiptData.UseEmail;
            ShowWebPortal = _victimReceiptData.UseWebPortal;

            // The iterators are lazy, so the fields are rebuilt from the current flags and data
            // each time the collection is enumerated.
            Fields = GenerateFieldCollection();

            ReceiptUrl = _urlService.GetVictimReceiptUrl(_victim);
            RaisePropertyChanged(nameof(Hint));

            SetupSync();
        }

        private void SetupSync()
        {
            // if this is a last victim receipt, nothing to sync
            if (_victimReceiptData is ILastVictimReceiptData)
            {
                // _form is never assigned on this path, so Destroy's null-conditional unregister
                // skips it.
                SyncIndicator = SyncStatus.Synced;
            }
            else
            {
                // Starts as Syncing, and if the victim's root node is not a form, it stays
                // Syncing because no summary is ever read.
                SyncIndicator = SyncStatus.Syncing;
                _form = _victimReceiptData?.Victim?.RootNode as IForm;
                if (_form != null)
                {
                    _form.SyncStatusSummary.RegisterForStateChange(this);
                    // Reads the current status immediately instead of waiting for the first change
                    // notification.
                    UpdateSyncIndicators();
                }
            }
        }

        private IEnumerable<DisplayFieldCollection> GenerateFieldCollection()
        {
            yield return new DisplayFieldCollection(GenerateFields(), false);
        }

        private IEnumerable<DisplayFieldViewModel> GenerateFields()
        {
            // Order is web portal URL, case number, email, telephone, then victim fields. For
            // example, with email only, case number "123" and a null telephone, the list is case
            // number then email.
            if(ShowWebPortal)
                yield return new DisplayFieldViewModel(Properties.Resources.Records_VictimUrlWebPortal, 
                    _urlService.CityProtectUrl, false);

            if (_victimReceiptData.CaseNumber != null)
                yield return new DisplayFieldViewModel(Properties.Resources.Records_CaseNumber, 
                    _victimReceiptData.CaseNumber, false);

            // Email is gated only by ShowEmail, with no null check, unlike case number and
            // telephone.
            if (ShowEmail)
                yield return new DisplayFieldViewModel(Properties.Resources.Records_Email,
                    _victimReceiptData.Email, false);

            if (_victimReceiptData.Telephone != null) 
                yield return new DisplayFieldViewModel(Properties.Resources.Records_Telephone,
                    _victimReceiptData.Telephone, false);

            if (ShowWebPortal)
                foreach (var field in _victimReceiptData.VictimFields)
                    yield return field.ToDisplayFieldViewModel();
        }
        
        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            // Queues the update through the dispatch service instead of running it on the
            // notifying caller.
            _uiContext.DispatchService.InvokeAsync(UpdateSyncIndicators);
        }
        
        private void UpdateSyncIndicators()
        {
            // Once a call sets Synced, IsSendingReceipt turns false and the next notification
            // unregisters instead of updating. Trace: Syncing, then the summary reports
            // Synced and the indicator becomes Synced, then the following notification removes
            // the listener.
            if (IsSendingReceipt)
                SyncIndicator = _form.SyncStatusSummary.SyncStatus;
            else
                _form.SyncStatusSummary.UnRegisterForStateChange(this);
        }

        public override void Destroy()
        {
            base.Destroy();

            // Null-conditional because the last-receipt path and non-form roots never set _form.
            _form?.SyncStatusSummary.UnRegisterForStateChange(this);
            _workflowVm.Destroy();
        }
    }
}
