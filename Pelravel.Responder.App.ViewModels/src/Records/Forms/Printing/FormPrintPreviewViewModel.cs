/*
 * Shows a rendered preview of a form and, when the officer confirms, runs any attached workflow
 * action before printing. Navigation supplies the form and an optional action. The preview is
 * generated in the background, and the print command stays disabled until that finishes and the
 * action reports it can run. The action's StateChanged event makes the command re-evaluate, and
 * Destroy detaches that handler. A serial-number allocation failure inside the action becomes an
 * error toast instead of a print, and the wizard closes either way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using IForm = Pelravel.Responder.App.Services.Records.Model.IForm;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Printing
{
    public class FormPrintPreviewViewModel : BaseWizardItemViewModel
    {
        private readonly IParameterizedFactory _parameterizedFactory;
        /// <summary>
        /// Created lazily by PrintCommand and null until the command is first read, which is why
        /// the refresh calls below use ?. on it.
        /// </summary>
        private ActionCommandBase _printCommand;
        private IForm _form;
        /// <summary>
        /// Optional; when null the form prints without any action being executed.
        /// </summary>
        private IFormAction _action;
        private bool _isLoading;
        /// <summary>
        /// Null while the preview is loading and stays null if generating it fails.
        /// </summary>
        private IWebContentRenderer _htmlRenderer;
        private bool _showPreviewError;

        public FormPrintPreviewViewModel(ILogger<FormPrintPreviewViewModel> logger,
            IUiContext uiContext,
            IUserPreferencesService userPreferencesService,
            IPrinterService printerService,
            ILightDarkModeViewModel lightDarkMode,
            IParameterizedFactory parameterizedFactory) : base(logger, uiContext)
        {
            _parameterizedFactory = parameterizedFactory;
            Logger = logger;
            LightDarkMode = lightDarkMode;
            // Resolved once at construction and exposed as a get-only property, so a preference
            // changed while this screen is open is not picked up.
            Printer = GetDefaultPrinterName(userPreferencesService, printerService);

            Title = Resources.Records_PrintPreview;
            Subtitle = Printer;
            // Starting in the loading state keeps CanPrint false from the first moment, before the
            // preview task has begun.
            _isLoading = true;
        }

        public string FormLabel => _form?.Label;

        public ILogger Logger { get; }

        public ILightDarkModeViewModel LightDarkMode { get; }

        public string Printer { get; }

        public IWebContentRenderer HtmlRenderer
        {
            get => _htmlRenderer;
            private set => SetProperty(ref _htmlRenderer, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public bool ShowPreviewError
        {
            get => _showPreviewError;
            private set => SetProperty(ref _showPreviewError, value);
        }

        public ICommand PrintCommand =>
            _printCommand ??= CreateCommand(UserAction.Print, Print, CanPrint, true)
                .WithAdditionalScopes(s => s.Form(_form));

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            _form = p.Get<IForm>("form");
            _action = p.Get<IFormAction>("Action");
            // Subscribing lets a change in the action's state re-evaluate CanPrint; Destroy
            // removes the handler again.
            if (_action != null)
                _action.StateChanged += ActionOnStateChanged;
            // Not awaited: navigation returns at once while the preview builds, and the task
            // catches every exception itself, reporting failure through ShowPreviewError.
            CreateEmbeddedPdfAsync();
        }

        private void ActionOnStateChanged(object sender, EventArgs e)
        {
            // The change notification goes through the UI dispatcher, so the bound command updates
            // on the UI context whichever thread raised StateChanged.
            _uiContext.DispatchService.InvokeAsync(delegate
            {
                _printCommand?.RaiseCanExecuteChanged();
            });
        }

        private async Task CreateEmbeddedPdfAsync()
        {
            try
            {
                IsLoading = true;

                Logger.LogInformation("Generating print preview");
                IWebContent reportHtml = await _form.GeneratePrintPreviewAsync();
                Logger.LogInformation("Print preview generated successfully");
                // The factory builds a renderer around the generated content; if generation
                // throws, this line is skipped and HtmlRenderer stays null.
                HtmlRenderer = _parameterizedFactory.Create<IWebContentRenderer, IWebContent>(reportHtml);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Error generating PDF preview");
                ShowPreviewError = true;
            }
            finally
            {
                // Runs after success and failure alike, so the command leaves its disabled state
                // after a failed preview too, provided the action allows it.
                IsLoading = false;
                _printCommand?.RaiseCanExecuteChanged();
            }
        }

        private bool CanPrint()
        {
            // Example: with no action and the preview finished this is true; while IsLoading is
            // true, or with an action whose CanExecute returns false, it is false.
            return (_action == null || _action.CanExecute()) && !IsLoading;
        }

        private void Print()
        {
            // Starts true so that a non-workflow action, or none at all, goes straight to
            // printing; only an IWorkflowAction can stop it.
            var success = true;
            if (_action is IWorkflowAction workflowAction)
            {
                try
                {
                    // A false result skips printing but still closes the wizard. Exceptions other
                    // than SerialNumberAllocationException are not caught here.
                    success = workflowAction.Execute();
                }
                catch (SerialNumberAllocationException e)
                {
                    success = false;
                    _logger.LogError(e, "Could not allocate serial number for printing");
                    // The pool-specific reason from GetPoolReason fills the placeholder in the
                    // general serial-number error text.
                    _uiContext.ToastNotificationService.ShowError(string.Format(Resources.Records_SerialNumberError,
                        GetPoolReason(e.Type)));
                }
            }

            if (success)
            {
                // The print is started without waiting for it; the info toast confirms it was sent
                // and disappears after s_toastTimeOut.
                _form?.FireAndForgetPrint();
                _uiContext.ToastNotificationService.ShowInfo(Resources.Records_Printing, new ToastConfig()
                {
                    AutoDismissPeriod = s_toastTimeOut
                });
            }
            // Reached whether or not printing went ahead, so after an allocation error the wizard
            // closes and only the toast remains.
            _uiContext.DialogService.CloseWizard();
        }

        private static string GetDefaultPrinterName(IUserPreferencesService userPreferencesService,
            IPrinterService printerService)
        {
            // Falls back in order: the user's preferred printer, then the system default, then the
            // first installed printer. With no printers installed the result is null.
            return userPreferencesService.GetUserPreferences().PrinterName ??
                   printerService.GetDefaultPrinter() ??
                   printerService.GetInstalledPrinters().FirstOrDefault();
        }

        private static string GetPoolReason(AllocationExceptionType ex)
        {
            // Any value not listed maps to the unknown-error text.
            return ex switch
            {
                AllocationExceptionType.PoolNotSpecified => Resources.Records_SerialNumberPoolNotSpecifiedErrorType,
                AllocationExceptionType.PoolMissing => Resources.Records_SerialNumberPoolMissingErrorType,
                AllocationExceptionType.PoolEmpty => Resources.Records_SerialNumberPoolEmptyErrorType,
                AllocationExceptionType.Permission => Resources.Records_SerialNumberPermissionErrorType,
                _ => Resources.Records_SerialNumberUnknownErrorType
            };
        }

        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribing stops the action from holding a reference to this view model or
            // calling into it after teardown.
            if (_action != null)
                _action.StateChanged -= ActionOnStateChanged;
        }

        private static readonly TimeSpan s_toastTimeOut = TimeSpan.FromSeconds(5);
    }
}
