/*
 * Shows the result of issuing a victim receipt as a wizard step. OnNavigatedTo reads the receipt
 * data and the ClosesOnIssue flag from the navigation parameters and initialises the workflow view
 * model for the victim. It then fills in the title, subtitle, receipt URL and one group of display
 * fields, and starts sync tracking. Sync tracking listens to the victim's root form's sync summary
 * until the status reaches Completed, then unregisters. Destroy also unregisters and destroys the
 * workflow view model.
 */
using System.Windows.Input;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Forms.Util;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class ViewVictimReceiptViewModel : BaseWizardItemViewModel, ISyncStatusSummaryListener
{
    private readonly IUiContext _uiContext;
    private readonly IVictimReceiptUrlService _urlService;
    private readonly IVictimReceiptWorkflowViewModel _workflowVm;
    private IForm? _form;
    private bool _showReissue;
    private bool _showWebPortal;
    private ICompositeField? _victim;
    /// <summary>
    /// Only assigned in OnNavigatedTo, so GenerateFields and SetupSync depend on navigation having
    /// happened first.
    /// </summary>
    private IVictimReceiptData _victimReceiptData = default!;
    private IEnumerable<DisplayFieldCollection>? _fields;
    private string? _receiptUrl;
    private bool _showEmail;
    private SyncStatus _syncIndicator;

    public ViewVictimReceiptViewModel(IUiContext uiContext, IVictimReceiptUrlService urlService,
        IVictimReceiptWorkflowViewModel workflowVm)
    {
        _uiContext = uiContext;
        _urlService = urlService;
        _workflowVm = workflowVm;
    }

    public bool ShowReissue
    {
        get => _showReissue;
        set => SetProperty(ref _showReissue, value);
    }

    public ICommand ReissueCommand => _workflowVm.IssueVictimReceiptCommand;

    /// <summary>
    /// True for every status except Completed; UpdateSyncIndicators uses this to decide whether to
    /// keep listening.
    /// </summary>
    public bool IsSendingReceipt => _syncIndicator != SyncStatus.Completed;

    public SyncStatus SyncIndicator
    {
        get => _syncIndicator;
        private set
        {
            // SetProperty's result gates the extra notification, so IsSendingReceipt is re-raised
            // only when the status actually changes.
            if (SetProperty(ref _syncIndicator, value))
            {
                RaisePropertyChanged(nameof(IsSendingReceipt));
            }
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

    public IEnumerable<DisplayFieldCollection>? Fields
    {
        get => _fields;
        set => SetProperty(ref _fields, value);
    }

    public string? ReceiptUrl
    {
        get => _receiptUrl;
        set => SetProperty(ref _receiptUrl, value);
    }

    public string Hint => ShowWebPortal ? Resources.Records_VictimReceiptIssuedHintWebPortal : Resources.Records_VictimReceiptIssuedHintEmailOnly;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        ShowReissue = p.Get<bool>("ClosesOnIssue");
        _victimReceiptData = p.Get<IVictimReceiptData>("VictimReceiptData");
        _victim = _victimReceiptData.Victim;

        _workflowVm.Initialise(_victim);

        Title = Resources.Records_VictimReceipt;
        Subtitle = _victim.GetItemTitle();

        // These flags are set before GenerateFieldCollection because GenerateFields reads
        // ShowEmail and ShowWebPortal.
        ShowEmail = _victimReceiptData.UseEmail;
        ShowWebPortal = _victimReceiptData.UseWebPortal;

        Fields = GenerateFieldCollection();
        ReceiptUrl = _urlService.GetVictimReceiptUrl(_victim);
        // Hint is computed from ShowWebPortal and has no setter, so its change is raised by hand.
        RaisePropertyChanged(nameof(Hint));

        SetupSync();
    }

    private void SetupSync()
    {
        // Data of this kind is treated as already sent. The indicator becomes Completed, no
        // listener is registered, and _form stays null.
        if (_victimReceiptData is ILastVictimReceiptData)
        {
            SyncIndicator = SyncStatus.Completed;
            return;
        }

        // Only a root node that is an IForm is tracked; otherwise nothing is registered and the
        // indicator keeps its current value.
        _form = _victimReceiptData?.Victim?.RootNode as IForm;
        if (_form != null)
        {
            _form.SyncStatusSummary.RegisterForStateChange(this);
            // Reads the current status at once instead of waiting for the first change.
            UpdateSyncIndicators();
        }
    }

    /// <summary>
    /// Lazy: the fields are built when a binding enumerates them, reading the flags and receipt
    /// data at that moment. It always yields exactly one collection.
    /// </summary>
    private IEnumerable<DisplayFieldCollection> GenerateFieldCollection()
    {
        yield return new DisplayFieldCollection(GenerateFields());
    }

    /// <summary>
    /// Fields come in a fixed order: portal URL, case number, email, telephone, then the victim's
    /// own fields. For example, with email on, portal off and only a case number set, it yields the
    /// case number and then the email.
    /// </summary>
    private IEnumerable<DisplayFieldViewModel> GenerateFields()
    {
        if (ShowWebPortal)
        {
            yield return new DisplayFieldViewModel(Resources.Records_VictimUrlWebPortal, _urlService.CityProtectUrl);
        }

        if (_victimReceiptData.CaseNumber != null)
        {
            yield return new DisplayFieldViewModel(Resources.Records_CaseNumber, _victimReceiptData.CaseNumber);
        }

        if (ShowEmail)
        {
            // Email is taken as non-null whenever ShowEmail is set.
            yield return new DisplayFieldViewModel(Resources.Records_Email, _victimReceiptData.Email!);
        }

        if (_victimReceiptData.Telephone != null)
        {
            yield return new DisplayFieldViewModel(Resources.Records_Telephone, _victimReceiptData.Telephone);
        }

        if (ShowWebPortal)
        {
            foreach (var victimField in _victimReceiptData.VictimFields)
            {
                yield return victimField.ToDisplayFieldViewModel();
            }
        }
    }

    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        // The update is queued on the dispatch service instead of running on the notifying
        // caller's thread.
        _uiContext.DispatchService.InvokeAsync(UpdateSyncIndicators);
    }

    /// <summary>
    /// The check happens before assigning. When Completed arrives while sending, it is first
    /// stored; the next notification or call then finds IsSendingReceipt false and unregisters.
    /// </summary>
    private void UpdateSyncIndicators()
    {
        if (IsSendingReceipt)
        {
            SyncIndicator = _form!.SyncStatusSummary.SyncStatus;
            return;
        }

        _form!.SyncStatusSummary.UnRegisterForStateChange(this);
    }

    public override void Destroy()
    {
        base.Destroy();
        // Null-conditional because _form stays null when the receipt was already sent or the root
        // node is not an IForm.
        _form?.SyncStatusSummary.UnRegisterForStateChange(this);
        _workflowVm.Destroy();
    }
}
