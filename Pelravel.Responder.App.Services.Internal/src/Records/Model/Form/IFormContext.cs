/*
 * Bundles the services that a form and its parts share: notifications, printing, local saving,
 * server transfer, user and device metadata, entities, workflow creation, permissions, factories,
 * logging, serial numbers, time and GIS. The documented members are described where they are
 * declared. The remaining members are plain get-only references to each service.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    /// <summary>
    /// A shared context for all the pieces of a Form
    /// </summary>
    public interface IFormContext
    {
        /// <summary>
        /// An aggregate service that manages notifications related to the form state
        /// </summary>
        IFormNotificationServiceInternal FormNotificationService { get; }
        /// <summary>
        /// A service used to print this form
        /// </summary>
        IFormPrintService FormPrintService { get; }
        /// <summary>
        /// A service used to save this form to local storage
        /// </summary>
        IFormSaver FormSaver { get; }
        /// <summary>
        /// A service used when the form is sent or retrieved from the server
        /// </summary>
        IFormDataTransferService FormDataTransferService { get; }
        /// <summary>
        /// A metadata provider that supplies information about the user and device when the form is sent or validated
        /// </summary>
        IFormMetadataProvider FormMetadataProvider { get; }
        IEntitiesProvider EntitiesProvider { get; }
        /// <summary>
        /// Builds both the regular workflow and the review workflow from a form's info. See
        /// IWorkflowFactory.
        /// </summary>
        IWorkflowFactory WorkflowFactory { get; }
        IPermissionService Permissions { get; }
        IParameterizedFactory ParameterizedFactory { get; }
        ILoggerFactory LoggerFactory { get; }
        ISerialNumbersService SerialNumbersService { get; }
        ITimeProvider TimeProvider { get; }
        IGisService GisService { get; }

        /// <summary>
        /// Takes a task-returning operation but returns void. The caller therefore neither awaits
        /// the operation nor receives its result or exception.
        /// </summary>
        void FireAndForget(Func<Task> operation);
   }
}
