/*
 * Gathers what a form needs from the rest of the app into one object: saving or deleting its
 * stored copy, sending it to the records gateway, identity strings for the app, device and spec,
 * location and address lookups, serial numbers, and printing or PDF generation from a template.
 * Sends go through the comms concurrency service keyed by form id, so the network call in
 * SendUnsafeAsync runs inside that per-form synchronisation. Saving, sending and attachment
 * generation catch failures, log them and report them as a status or null rather than throwing.
 * The print methods, address lookup and identity getters let exceptions propagate to the caller.
 * Every field is assigned once in the constructor and the class keeps no other state.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Platform.Printing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;
using Pelravel.Responder.Records.Services.Internal.Printing;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
{
    public class FormContext : IFormContext
    {
        private readonly ILogger<IFormContext> _logger;
        private readonly ISavedFormRepository _savedFormRepository;
        /// <summary>
        /// A new records client is created from this factory on every send rather than held for the
        /// life of the context.
        /// </summary>
        private readonly IFactory<IRecordsClient> _clientFactory;
        private readonly ILocationService _locationService;
        private readonly Core.LocationServices.Gis.IGisService _gisService;
        private readonly IIdentitySource _identitySource;
        private readonly IAppInstallInfoService _appInstallInfoService;
        private readonly IDeviceService _deviceService;
        private readonly IApplicationInfo _applicationInfo;
        private readonly ISpecService _specService;
        private readonly IFormCommsConcurrencyService _commsConcurrency;
        private readonly IPrintService _printService;
        private readonly IGeneratedPdfCaptureService _pdfCaptureService;
        private readonly ISerialNumbersService _serialNumbersService;
        private readonly IUserPreferencesService _preferences;
        /// <summary>
        /// Builds a printable from a form and a template name; the attachment generator and all
        /// three print methods go through it.
        /// </summary>
        private readonly IParameterizedFactory<FormPrintable, IFormInternal, string> _printableFactory;
        private readonly IParameterizedFactory _parameterizedFactory;
        private readonly IUserSessionService _sessionService;

        /// <summary>
        /// Most dependencies stay private; the entities provider, workflow factory and permission
        /// service are exposed as read-only properties for callers to use directly.
        /// </summary>
        public FormContext(
            ILogger<IFormContext> logger,
            ISavedFormRepository savedFormRepository,
            IFactory<IRecordsClient> clientFactory,
            ILocationService locationService,
            Core.LocationServices.Gis.IGisService gisService,
            IIdentitySource identitySource,
            IAppInstallInfoService appInstallInfoService,
            IDeviceService deviceService,
            IApplicationInfo applicationInfo,
            ISpecService specService,
            IFormCommsConcurrencyService commsConcurrency,
            IPrintService printService,
            IGeneratedPdfCaptureService pdfCaptureService,
            ISerialNumbersService serialNumbersService,
            IUserPreferencesService preferences,
            IParameterizedFactory<FormPrintable, IFormInternal, string> printableFactory,
            IParameterizedFactory parameterizedFactory,
            IEntitiesProvider entitiesProvider,
            IUserSessionService sessionService,
            IWorkflowFactory workflowFactory,
            IPermissionService permissions)
        {
            _logger = logger;
            _savedFormRepository = savedFormRepository;
            _clientFactory = clientFactory;
            _locationService = locationService;
            _gisService = gisService;
            _identitySource = identitySource;
            _appInstallInfoService = appInstallInfoService;
            _deviceService = deviceService;
            _applicationInfo = applicationInfo;
            _specService = specService;
            _commsConcurrency = commsConcurrency;
            _printService = printService;
            _pdfCaptureService = pdfCaptureService;
            _serialNumbersService = serialNumbersService;
            _preferences = preferences;
            _printableFactory = printableFactory;
            _parameterizedFactory = parameterizedFactory;
            _sessionService = sessionService;
            EntitiesProvider = entitiesProvider;
            WorkflowFactory = workflowFactory;
            Permissions = permissions;
        }

        public IEntitiesProvider EntitiesProvider { get; }
        public IWorkflowFactory WorkflowFactory { get; }
        public IPermissionService Permissions { get; }

        /// <summary>
        /// Returns a status instead of throwing, so callers must check for Failed to know whether
        /// the form reached storage.
        /// </summary>
        public async Task<SaveResultStatus> SaveAsync(SavedForm savedForm)
        {
            try
            {
                // A form marked Deleted is removed from the repository by its ClientId instead of
                // being written, so deletion and saving share this one entry point.
                if (savedForm.DeleteStatus == DeleteStatus.Deleted)
                {
                    await _savedFormRepository.RemoveAsync(savedForm.ClientId);
                    return SaveResultStatus.Deleted;
                }

                await _savedFormRepository.PutAsync(savedForm);
                return SaveResultStatus.Saved;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to save form");
                return SaveResultStatus.Failed;
            }
        }

        /// <summary>
        /// Sends a form request.
        ///
        /// Concurrency locking per form happens here.
        /// The actual send itself is sent in the <see cref="SendUnsafeAsync"/>.
        /// </summary>
        /// <param name="request">The request itself</param>
        /// <param name="cancellationToken">Cancellation token controlling whether the send was aborted</param>
        /// <returns>The result of the operation</returns>
        public Task<SendResult> SendAsync(
            FormSendRequest request,
            CancellationToken cancellationToken)
            => _commsConcurrency.RunSynchronisationAsync(
                request.GetFormId(),
                token => SendUnsafeAsync(request, token),
                cancellationToken);

        /// <summary>
        /// Only called from SendAsync, so it runs while the concurrency service holds the
        /// synchronisation for this form id and does no locking of its own.
        /// </summary>
        private async Task<SendResult> SendUnsafeAsync(
            FormSendRequest request,
            CancellationToken cancellationToken)
        {
            try
            {
                // The form id is passed separately from the request, taken from the request itself
                // through GetFormId.
                var response = await _clientFactory.Create().SendFormAsync(
                    request.GetFormId(),
                    request,
                    cancellationToken);

                return new SendResult(SendResultStatus.Sent, response.Result);
            }
            catch (OperationCanceledException)
            {
                // This catch comes before the general one so that a cancelled send is reported as
                // Cancelled rather than logged as Failed.
                return new SendResult(SendResultStatus.Cancelled);
            }
            catch (Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<FormSendResponse> exception)
                when (exception.StatusCode == HttpStatusCode.Conflict)
            {
                _logger.LogInformation(
                    "Conflicted send on form {formId}",
                    request.GetFormId());

                // The body carried by the 409 response is passed back with the Conflicted status;
                // ApiException with any other status code fails the filter and falls through to
                // the general catch as Failed.
                return new SendResult(SendResultStatus.Conflicted, exception.Result);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to send form");
                // Any other error is logged and turned into Failed without a response body.
                return new SendResult(SendResultStatus.Failed);
            }
        }

        public IUser GetUser()
        {
            return _identitySource.User;
        }

        public ILocation? GetLastKnownLocationValue()
        {
            return _locationService.GetLastKnownLocation();
        }

        /// <summary>
        /// Returns null without contacting the GIS service when no location is given, and also when
        /// the service returns no result.
        /// </summary>
        public async Task<AddressValue?> LookupAddressAsync(
            GeoCoordinate? requestLocation,
            bool includeBoundaryInformation,
            CancellationToken cancellationToken)
        {
            // The pattern binds the non-null value to location, so the rest of the method never
            // sees null.
            if (requestLocation is not { } location)
            {
                return null;
            }

            // Only latitude and longitude are sent, together with the flag for boundary data;
            // other members of the coordinate are not used.
            var request = new GisLookupRequest(location.Latitude, location.Longitude, includeBoundaryInformation);

            var result = await _gisService.LookupAddressForLocationAsync(request, cancellationToken);

            return result?.ToAddressValue();
        }

        public string GetAppInstallId()
        {
            return _appInstallInfoService.AppInstallationInfo.AppInstallId;
        }

        public string GetDeviceId()
        {
            return _deviceService.Device.Id;
        }

        public string GetDeviceName()
        {
            return _deviceService.Device.Description;
        }

        public string GetAppVersion()
        {
            return _applicationInfo.Version;
        }

        /// <summary>
        /// Name and version are read from the package info of the spec currently available in the
        /// spec service.
        /// </summary>
        public string GetSpecName()
        {
            return _specService.AvailableSpec.PackageInfo.Name;
        }

        public string GetSpecVersion()
        {
            return _specService.AvailableSpec.PackageInfo.Version;
        }

        /// <summary>
        /// The template is supplied by the caller instead of the form's PrintTemplate, so an
        /// attachment can be rendered from a layout other than the print one.
        /// </summary>
        public async Task<IEvidenceItem?> GenerateAndUploadAttachmentAsync(
            IFormInternal form,
            string template, string filename)
        {
            try
            {
                var printable = _printableFactory.Create(form, template);

                // The form is rendered to HTML through the printable, converted to a PDF stream,
                // and the stream is handed to the capture service, which starts a capture and
                // queues it for upload.
                Stream stream = await _printService.HtmlToPdfStreamAsync(printable);

                return await _pdfCaptureService.StartCaptureAndQueueForUploadAsync(stream, filename);
            }
            catch (Exception ex)
            {
                // Any failure in rendering, conversion or queuing is logged and reported as null,
                // so the caller cannot tell which step failed.
                _logger.LogError(ex, "Failed to generate and upload attachment");

                return null;
            }
        }

        public Task PrintFormAsync(IFormInternal form)
        {
            var printable = _printableFactory.Create(form, form.PrintTemplate);
            // The printer name is read from user preferences on every call, so a change in
            // preferences applies to the next print without rebuilding the context.
            return _printService.PrintHtmlAsync(_preferences.GetUserPreferences().PrinterName, printable);
        }

        public Task<Stream> PrintToPdfStreamAsync(IFormInternal form)
        {
            var printable = _printableFactory.Create(form, form.PrintTemplate);

            // Uses the same printable as PrintFormAsync but returns the PDF as a stream instead of
            // sending it to a printer.
            return _printService.HtmlToPdfStreamAsync(printable);
        }

        public Task<string?> PrintToEmbeddedPdfAsync(IFormInternal form)
        {
            var printable = _printableFactory.Create(form, form.PrintTemplate);

            // Returns the embedded PDF as a string; the result type allows null.
            return _printService.HtmlToEmbeddedPdfAsync(printable);
        }

        public string GetSerialNumber(string poolType)
        {
            // Each call allocates the next number from the named pool, so asking for a number
            // consumes it even if the caller does not use it.
            return _serialNumbersService.AllocateNextSerialNumber(poolType);
        }

        public void FireAndForget(Func<Task> operation)
        {
            // The operation runs inside the user session with keepAlive set; the wrapper ignores
            // the argument the session passes in, so the operation gets no cancellation token from
            // it.
            _sessionService.FireAndForgetInSession(
                _ => operation(),
                keepAlive: true);
        }
    }
}
