/*
 * Bundles the services a form works with into one object whose read-only properties expose them:
 * saving, data transfer, printing, metadata, notifications, workflows, permissions, serial
 * numbers, entities, location, time and logging. Every dependency is set once in the constructor
 * and never replaced. The user session service is the one exception: it is kept private and used
 * only to start background work.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class FormContext : IFormContext
    {
        private readonly IUserSessionService _sessionService;

        /// <summary>
        /// All fourteen dependencies come from the caller and are stored unchanged; nothing is
        /// created or checked here, so a null argument shows up only when the matching property is
        /// used.
        /// </summary>
        public FormContext(
            IFormSaver formSaver,
            IFormDataTransferService dataTransferService,
            IFormPrintService formPrintService,
            IFormMetadataProvider formMetadataProvider,
            IFormNotificationServiceInternal formNotificationService,
            IGisService gisService,
            ISerialNumbersService serialNumbersService,
            IParameterizedFactory parameterizedFactory,
            IEntitiesProvider entitiesProvider,
            IUserSessionService sessionService,
            IWorkflowFactory workflowFactory,
            IPermissionService permissions,
            ITimeProvider timeProvider,
            ILoggerFactory loggerFactory)
        {
            _sessionService = sessionService;
            GisService = gisService;
            ParameterizedFactory = parameterizedFactory;
            SerialNumbersService = serialNumbersService;
            EntitiesProvider = entitiesProvider;
            WorkflowFactory = workflowFactory;
            Permissions = permissions;
            FormNotificationService = formNotificationService;
            FormMetadataProvider = formMetadataProvider;
            TimeProvider = timeProvider;
            LoggerFactory = loggerFactory;
            FormPrintService = formPrintService;
            FormSaver = formSaver;
            FormDataTransferService = dataTransferService;
        }

        public IFormNotificationServiceInternal FormNotificationService { get; }
        public IFormSaver FormSaver { get; }
        public IFormDataTransferService FormDataTransferService { get; }
        public IFormMetadataProvider FormMetadataProvider { get; }
        public IFormPrintService FormPrintService { get; }
        public IEntitiesProvider EntitiesProvider { get; }
        public IWorkflowFactory WorkflowFactory { get; }
        public IPermissionService Permissions { get; }
        public IParameterizedFactory ParameterizedFactory { get; }
        public ILoggerFactory LoggerFactory { get; }
        public ISerialNumbersService SerialNumbersService { get; }
        public ITimeProvider TimeProvider { get; }
        public IGisService GisService { get; }
        
        /// <summary>
        /// The operation is started through the session service's FireAndForgetInSession and is not
        /// awaited, so the caller gets nothing to await. The session value passed to the lambda is
        /// ignored, and the operation is invoked as given.
        /// </summary>
        public void FireAndForget(Func<Task> operation)
        {
            _sessionService.FireAndForgetInSession(_ => operation());
        }
    }
}
