/*
 * Wizard step that renders a form as an embedded PDF preview and then prints it. The constructor
 * picks the printer from user preferences, then the system default, then the first installed
 * printer, and starts in the loading state. Navigation reads the form, an optional action and an
 * optional error message, subscribes to the action's state changes, and starts preview generation
 * without awaiting it. Print runs the action when it is a workflow action, prints only on success,
 * shows a toast either way and closes the wizard in every case.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Records.ViewModels.Navigation;

namespace Pelravel.Responder.Records.ViewModels.Forms.Printing;

public class FormPrintPreviewViewModel : BaseWizardItemViewModel
{
    private readonly IUiContext _uiContext;
    private readonly IParameterizedFactory _parameterizedFactory;
    /// <summary>
    /// Created lazily by PrintCommand; it stays null until the command is first read, so the
    /// refresh calls elsewhere are skipped before then.
    /// </summary>
    private ActionCommand _printCommand;

    private IForm _form;
    private IFormAction _action;

    private string _errorMessage;
    
    /// <summary>
    /// Every toast shown by Print auto-dismisses after five seconds.
    /// </summary>
    private static readonly TimeSpan s_toastTimeOut = TimeSpan.FromSeconds(5);

    public FormPrintPreviewViewModel(ILogger<FormPrintPreviewViewModel> logger, IUiContext uiContext,
        IUserPreferencesService userPreferencesService, IPrinterService printerService,
        ILightDarkModeViewModel lightDarkMode, IParameterizedFactory parameterizedFactory)
    {
        _uiContext = uiContext;
        _parameterizedFactory = parameterizedFactory;
        Logger = logger;
        LightDarkMode = lightDarkMode;

        Printer = GetDefaultPrinterName(userPreferencesService, printerService);
        Title = Resources.Records_PrintPreview;
        Subtitle = Printer;

        // Set through the field rather than the property, so no change notification fires during
        // construction; CanPrint returns false until preview generation finishes.
        _isLoading = true;
    }

    public string FormLabel => _form?.Label;

    public ILogger Logger { get; }
    public ILightDarkModeViewModel LightDarkMode { get; }

    public string Printer { get; }

    private IHtmlRenderer _htmlRenderer;
    public IHtmlRenderer HtmlRenderer
    {
        get => _htmlRenderer;
        private set => SetProperty(ref _htmlRenderer, value);
    }

    private bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        private set => SetProperty(ref _isLoading, value);
    }

    private bool _showPreviewError;
    public bool ShowPreviewError
    {
        get => _showPreviewError;
        private set => SetProperty(ref _showPreviewError, value);
    }

    public ActionCommand PrintCommand
    {
        get { return _printCommand ??= new ActionCommand(Print, CanPrint); }
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        _form = p.Get<IForm>("form");
        _action = p.Get<IFormAction>("Action");
        // Falls back to the generic printing failure text when no message is passed.
        _errorMessage = p.Get<string>("ErrorMessage") ?? Resources.Records_FailedPrinting;

        if (_action != null)
        {
            // Print availability is re-checked whenever the action's state changes; Destroy
            // removes this handler.
            _action.StateChanged += ActionOnStateChanged;
        }

        // Once done, will set IsLoading = false
        _ = CreateEmbeddedPdfAsync();
    }

    private void ActionOnStateChanged(object sender, EventArgs e)
    {
        // The command refresh goes through the dispatch service instead of running directly on the
        // thread that raised the event.
        _uiContext.DispatchService.InvokeAsync(() => _printCommand?.RaiseCanExecuteChanged());
    }

    private async Task CreateEmbeddedPdfAsync()
    {
        try
        {
            IsLoading = true;
            Logger.LogInformation("Generating print preview");
            // The null-forgiving operator only silences the compiler; any exception thrown during
            // generation lands in the catch block below.
            string embeddedPdf = await _form!.PrintToEmbeddedPdfAsync();

            Logger.LogInformation("Print preview generated successfully");
            HtmlRenderer = _parameterizedFactory.Create<IHtmlRenderer, string>(embeddedPdf);
        }
        catch (Exception e)
        {
            Logger.LogError(e,
                "Error generating PDF preview");
            // The preview error flag is set only on failure and never cleared again by this class.
            ShowPreviewError = true;
        }
        finally
        {
            // Runs on success and failure alike, so loading always ends and the print command
            // re-checks CanPrint.
            IsLoading = false;
            _printCommand?.RaiseCanExecuteChanged();
        }
    }

    private bool CanPrint()
    {
        // Printing needs the preview load to be finished and, when an action exists, that action
        // to allow execution; with no action only the loading state matters.
        return (_action == null || _action.CanExecute()) && !IsLoading;
    }

    private void Print()
    {
        try
        {
            var result = true;
            // Only workflow actions are executed here; any other action type, or none at all,
            // leaves result true and printing goes ahead.
            if (_action is IWorkflowAction workflowAction)
            {
                result = workflowAction.Execute();
            }

            if (result)
            {
                // Printing is started without awaiting it, so the info toast only confirms the
                // print was started.
                _form?.FireAndForgetPrint();
                _uiContext.ToastNotificationService.ShowInfo(Resources.Records_Printing, new ToastConfig
                {
                    AutoDismissPeriod = s_toastTimeOut
                });
            }
            else
            {
                _uiContext.ToastNotificationService.ShowError(_errorMessage, new ToastConfig
                {
                    AutoDismissPeriod = s_toastTimeOut
                });
            }
        }
        catch
        {
            // An exception from the action, the print call or the toast shows the same error toast
            // as a failed action.
            _uiContext.ToastNotificationService.ShowError(_errorMessage, new ToastConfig
            {
                AutoDismissPeriod = s_toastTimeOut
            });
        }
        finally
        {
            // The wizard closes whether printing succeeded, failed or threw.
            _uiContext.DialogService.CloseWizard();
        }
    }

    private static string GetDefaultPrinterName(IUserPreferencesService userPreferencesService,
        IPrinterService printerService)
    {
        // Example: with no saved preference and no system default this gives the first installed
        // printer, or null if none are installed.
        return userPreferencesService.GetUserPreferences().PrinterName ?? printerService.GetDefaultPrinter() ??
               printerService.GetInstalledPrinters().FirstOrDefault();
    }

    public override void Destroy()
    {
        base.Destroy();
        if (_action != null)
        {
            _action.StateChanged -= ActionOnStateChanged;
        }
    }
}
