/*
 * Registers the records services: the settings of the "Records" and "Notes" sections (the records
 * and notes clients' base addresses, the victim receipt portal and the runners that save and send
 * forms and notes), the stores of saved forms and notes, the form engine's records side (the form
 * context and factory, workflows, sync, online validation and recall managers, attachments,
 * printing, the form variables and the collection and repository of forms), the forms, notes,
 * incident record, entity and entity search services, the submission and recall forms, the global
 * sync status, the loading of saved forms when a session starts, the processors of the forms and
 * notes the server distributes, and the data converters started with the program.
 */
using Pelravel.Responder.App.Services.Internal.Records.Context;
using Pelravel.Responder.App.Services.Internal.Records.Distribution;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord.Validation;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;
using Pelravel.Responder.App.Services.Internal.Records.PendingTasks;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Factory;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;
using Pelravel.Responder.App.Services.Internal.Records.Services.Notes;
using Pelravel.Responder.App.Services.Internal.Records.Startup;
using Pelravel.Responder.App.Services.Internal.Records.Sync;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.Services.Records.Notifications;
using Pelravel.Responder.App.Services.Records.Sync;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Binds the "Records" and "Notes" configuration sections to their settings and points the
/// generated records and notes clients at each section's BaseUrl. It then registers the saved form
/// and note stores, the form engine, the form, entity and incident record services, the notes
/// pipeline, global sync status, two distribution processors and a startup initializer. Most are
/// singletons. The sync, online validation and recall managers are plain transients, so each
/// request yields a new instance; Form asks for one of each through its context's parameterized
/// factory, passing itself. Pending tasks, printables and entity queries come from parameterized
/// factories.
/// </summary>
public static class RecordsServiceCollectionExtension
{
    /// <summary>
    /// A second call would append the two processors, DataConverterInitializer and
    /// LoadSavedFormService again, leaving duplicates in their enumerations.
    /// </summary>
    public static IServiceCollection AddRecordsServiceComponents(this IServiceCollection services)
    {
        // Each section is bound to its own options type when first resolved; a missing section
        // leaves the defaults.
        services.AddOptions<RecordsSettings>().BindConfiguration("Records");
        services.AddOptions<NotesSettings>().BindConfiguration("Notes");
        // As with the CAD client, ! checks nothing at run time, so a missing BaseUrl still passes
        // null on.
        services.AddBaseAddressConfig<IRecordsClient, RecordsSettings>(settings => settings.BaseUrl!);
        services.AddBaseAddressConfig<INotesClient, NotesSettings>(settings => settings.BaseUrl!);

        // Form.SaveAsync does not use these stores directly; it writes its snapshot through the
        // IFormSaver registered below.
        services.AddSingleton<ISavedFormRepository, SavedFormRepository>();
        services.AddSingleton<ISavedNoteRepository, SavedNoteRepository>();

        // The records side of the form engine.
        services.AddSingleton<IFormContext, FormContext>();
        services.AddSingleton<IFormFactory, FormFactory>();
        services.AddSingleton<IWorkflowFactory, WorkflowFactory>();
        // Form reaches IFormSaver and IFormDataTransferService through its context: the first for
        // SaveAsync, the second for SendAsync and RetrieveAsync.
        services.AddSingleton<IFormSaver, FormSaver>();
        services.AddSingleton<IFormDataTransferService, FormDataTransferService>();
        // Form calls the print service both for detached printing and for previews, passing its
        // FormPrintInput, which is null when the spec has no ticket print block.
        services.AddSingleton<IFormPrintService, FormPrintService>();
        services.AddSingleton<IFormMetadataProvider, FormMetadataProvider>();
        // Form posts submit failures here with NotifyError and clears them with
        // NotifyErrorResolved under its id.
        services.AddSingleton<IFormNotificationService, IFormNotificationServiceInternal, FormNotificationService>();
        services.AddSingleton<IFormCollection, FormCollection>();
        services.AddSingleton<IFormCommsConcurrencyService, FormCommsConcurrencyService>();
        services.AddSingleton<IFormRepository, FormRepository>();
        services.AddSingleton<ITemporaryFormDownloader, TemporaryFormDownloader>();
        services.AddSingleton<IDownloadFormHandler, DownloadFormHandler>();
        services.AddSingleton<IHtmlTemplateParser, HtmlTemplateParser>();
        services.AddSingleton<IVariableValueSourceProvider, FormVariableValueSourceProvider>();
        services.AddTransient<IFormSyncManagerInternal, FormSyncManager>();
        services.AddTransient<IOnlineValidationManagerInternal, OnlineValidationManager>();
        services.AddTransient<IRecallManagerInternal, RecallManager>();
        // Each form receives its own attachments object and binds it to itself with Initialize
        // before anything is loaded.
        services.AddTransientWithServiceFactory<IFormAttachments, FormAttachments>();
        services.AddTransientWithParameterizedServiceFactory<FormPrintable, FormPrintInput>();
        // Pending tasks for saving and sending forms take IFormInternal as their factory parameter
        // type; notes get the same pair below with INoteInternal.
        services.AddTransientWithParameterizedServiceFactory<SaveFormPendingTask, IFormInternal>();
        services.AddTransientWithParameterizedServiceFactory<SendFormPendingTask, IFormInternal>();

        // Forms, incident records and entities.
        services.AddSingleton<IFormsService, FormsService>();
        services.AddSingleton<IWorkflowProvider, WorkflowProvider>();
        services.AddSingleton<ITargetFormInfoProvider, TargetFormInfoProvider>();
        services.AddSingleton<ISubmissionFormFactory, SubmissionFormFactory>();
        services.AddSingleton<IRecallFormFactory, RecallFormFactory>();
        services.AddSingleton<IVictimReceiptUrlService, VictimReceiptUrlService>();
        services.AddSingleton<IEntitiesProvider, ISessionAware, EntitiesProvider>();
        services.AddSingleton<IEntitiesService, EntitiesService>();
        // EntitySearchService serves both the search and the retrieval interfaces, and the four
        // entity queries that follow all take IEntityData as their factory parameter type.
        services.AddSingleton<IEntitySearchService, IEntityRetrievalService, EntitySearchService>();
        services.AddTransientWithParameterizedServiceFactory<PersonEntitySearchQuery, IEntityData>();
        services.AddTransientWithParameterizedServiceFactory<VehicleEntitySearchQuery, IEntityData>();
        services.AddTransientWithParameterizedServiceFactory<PropertyEntitySearchQuery, IEntityData>();
        services.AddTransientWithParameterizedServiceFactory<OrganisationEntitySearchQuery, IEntityData>();
        // IncidentRecordsService lists three interfaces: the service, its availability side and
        // ISessionAware; the search over incident records is a separate transient.
        services.AddSingleton<IIncidentRecordsService, IIncidentRecordAvailabilityService, ISessionAware, IncidentRecordsService>();
        services.AddTransient<IIncidentRecordSearch, IncidentRecordSearch>();
        // The concrete CaseNumberValidator is registered on its own as a transient, and the next
        // line names it together with ICaseNumberValidator, with IFormInternal and a string field
        // as the factory's parameter types.
        services.AddTransient<CaseNumberValidator>();
        services.AddParameterizedServiceFactory<ICaseNumberValidator, CaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>>(true);
        // Registered only as ISessionAware, so the container hands LoadSavedFormService out only
        // through ISessionAware resolution, such as an IEnumerable<ISessionAware>, and never by
        // its own type.
        services.AddSingleton<ISessionAware, LoadSavedFormService>();

        // Notes.
        services.AddSingleton<INotesService, IDownloadedNoteHandler, ISessionAware, NotesService>();
        // Notes mirror forms: a factory and context, a source DTO provider, a saver and a sender,
        // with save and send pending tasks built per INoteInternal.
        services.AddSingleton<INoteFactory, NoteFactory>();
        services.AddSingleton<INoteContextInternal, NoteContextInternal>();
        services.AddSingleton<ISourceDtoProvider, SourceDtoProvider>();
        services.AddSingleton<INoteSaver, NoteSaver>();
        services.AddSingleton<INoteSender, NoteSender>();
        services.AddTransientWithParameterizedServiceFactory<SaveNotePendingTask, INoteInternal>();
        services.AddTransientWithParameterizedServiceFactory<SendNotePendingTask, INoteInternal>();

        services.AddSingleton<IGlobalSyncStatus, GlobalSyncStatus>();
        // These two join the CAD and search processors in the same IDistributionChangeProcessor
        // enumeration, in the order their registration methods run.
        services.AddTransient<IDistributionChangeProcessor, FormDistributionChangeProcessor>();
        services.AddTransient<IDistributionChangeProcessor, NoteDistributionChangeProcessor>();
        // Registered only as IStartupAware, so it is reached through IStartupAware resolution
        // rather than by its own type.
        services.AddSingleton<IStartupAware, DataConverterInitializer>();

        return services;
    }
}
