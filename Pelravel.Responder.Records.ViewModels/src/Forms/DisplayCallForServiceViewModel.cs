/*
 * Full-screen wizard step that loads a temporary form by category and id taken from navigation
 * parameters and shows it read-only. The user can hand the loaded form to a callback also passed
 * in the parameters, close the wizard, or retry after a failed download. Loading runs
 * asynchronously and returns to the UI thread through the dispatch service to initialise the form
 * or raise the download error flag.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Properties;
using PlatformResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public class DisplayCallForServiceViewModel : FormReadOnlyViewModel, IWizardItemViewModel
{
    private readonly IFormsService _formsService;
    private readonly IIncidentRecordsService _incidentRecordsService;

    private ActionCommand _useFormCommand;
    private ActionCommand _closeCommand;
    private string _title;
    private bool _isLoading;
    private string _formId;
    private string _formCategory;
    private Action<IForm> _action;
    private bool _isPreview;
    private bool _hasErrorDownloading;
    private object _tag;

    private ActionCommand _retryFormCommand;
    /// <summary>
    /// Toast key whose notifications are closed when the view model is destroyed.
    /// </summary>
    private const string RetryKey = "RetryGetCallForService";

    public DisplayCallForServiceViewModel(
        ILogger<FormReadOnlyViewModel> logger,
        IFormViewModelContext context,
        ISectionViewModelFactory sectionViewModelFactory,
        IFormsService formsService,
        IIncidentRecordsService incidentRecordsService)
        : base(logger, context, sectionViewModelFactory)
    {
        _formsService = formsService;
        _incidentRecordsService = incidentRecordsService;
        Title = _incidentRecordsService.IncidentRecordFormLabel;
    }

    public string Title
    {
        get => _title;
        private set => SetProperty(ref _title, value);
    }

    public string Subtitle => null;

    public DialogType DialogType => DialogType.Fullscreen;

    public bool HasDetailBar => true;

    public bool IsLoading
    {
        get => _isLoading;
        private set => SetProperty(ref _isLoading, value);
    }

    public bool HasErrorDownloading
    {
        get => _hasErrorDownloading;
        private set => SetProperty(ref _hasErrorDownloading, value);
    }

    public ActionCommand RetryFormCommand => _retryFormCommand ??= new ActionCommand(RetryLoadForm);

    /// <summary>
    /// In preview mode the button reads as a link to the incident record label; otherwise it reads
    /// as using the form.
    /// </summary>
    public string UseFormLabel => string.Format(_isPreview ? Resources.Records_LinkTo : Resources.Records_UseForm, _incidentRecordsService.IncidentRecordFormLabel);
    public ActionCommand CloseCommand => _closeCommand ??= new ActionCommand(Close);
    public ActionCommand UseFormCommand => _useFormCommand ??= new ActionCommand(UseForm, () => CanUseForm);

    /// <summary>
    /// A form must be loaded; for the "callForService" category its workflow location field must
    /// also be populated, while other categories need nothing more.
    /// </summary>
    public bool CanUseForm => Form?.Form != null && (_formCategory != "callForService" || Form.Form.GetWorkflowField(WorkflowBindingItem.Location).IsPopulated);

    public object Tag => _tag;

    /// <summary>
    /// Parameters are read before loading starts, because LoadFormAsync uses the category and id;
    /// the load is not awaited, so navigation returns at once.
    /// </summary>
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        _tag = p.Get<object>("DialogTag");
        _formId = p.Get<string>("WizardInput");
        _formCategory = p.Get<string>("FormCategory");
        _action = p.Get<Action<IForm>>("WizardAction");
        _isPreview = p.Get<bool>("IsPreview");

        LoadFormAsync();
    }

    /// <summary>
    /// Returns null, so this read-only view has no workflow.
    /// </summary>
    protected override Services.Model.Workflow.IWorkflow GetWorkflow(IForm form)
    {
        return null;
    }

    /// <summary>
    /// A null form shows an error toast and still reaches InitializeCallForService, which then sets
    /// HasErrorDownloading so the retry command is offered. An exception instead logs, shows a
    /// navigation error and navigates back.
    /// </summary>
    private async Task LoadFormAsync()
    {
        try
        {
            if (TrySetLoading())
            {
                IForm form = await _formsService.GetTemporaryFormAsync(_formCategory, _formId);

                if (form != null)
                {
                    await Context.UiContext.DispatchService.InvokeAsync(() => { InitializeCallForService(form); });
                }
                else
                {
                    Context.UiContext.ToastNotificationService.ShowError(Resources.Records_FailedFormDeserialize);
                    await Context.UiContext.DispatchService.InvokeAsync(() => { InitializeCallForService(form); });
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Error loading from form: {formId}", _formId);
            Context.UiContext.ToastNotificationService.ShowError(PlatformResources.Infrastructure_NavigationError);
            GoBack();
        }
    }

    /// <summary>
    /// Runs on the UI thread; clears the loading flag first in either outcome.
    /// </summary>
    private void InitializeCallForService(IForm form)
    {
        IsLoading = false;
        if (form != null)
        {
            InitializeForm(form);
            UseFormCommand.RaiseCanExecuteChanged();
            Title = _isPreview ? string.Format(Resources.Records_LinkTo, Form?.Label) : Form?.Label;
            RaisePropertyChanged(nameof(CanUseForm));
            UseFormCommand?.RaiseCanExecuteChanged();
        }
        else
        {
            HasErrorDownloading = true;
        }
    }

    /// <summary>
    /// Setting IsLoading to true before the load means TrySetLoading sees it already set and still
    /// returns true, so the retry proceeds.
    /// </summary>
    private void RetryLoadForm()
    {
        HasErrorDownloading = false;
        IsLoading = true;
        LoadFormAsync();
    }

    /// <summary>
    /// Returns true whenever IsLoading ends up true, including when it was already true; it returns
    /// false only when nothing is loading and the view model is being destroyed.
    /// </summary>
    private bool TrySetLoading()
    {
        if (!IsLoading && !IsDestroying)
        {
            IsLoading = true;
        }

        return IsLoading;
    }

    private void Close() => Context.DialogService.CloseWizard();

    /// <summary>
    /// Passes the loaded form to the wizard action supplied by the caller; the command's
    /// can-execute check keeps this from running before a usable form is loaded.
    /// </summary>
    private void UseForm() => _action.Invoke(Form?.Form);

    public override void Destroy()
    {
        base.Destroy();
        Context.UiContext.ToastNotificationService.CloseAllWithKeyAsync(RetryKey);
    }
}
