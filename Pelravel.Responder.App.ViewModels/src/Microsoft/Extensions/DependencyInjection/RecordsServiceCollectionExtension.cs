/*
 * Adds the incident-record screens, note and evidence items, linked-record editors, sync status
 * pieces and form-action view models to a service collection. Every entry but those of
 * RegisterSingletons has a transient lifetime, so each resolve builds a fresh instance and consumers
 * share no state through the container. AddRecordsViewModelComponents does most of the work, then hands the same collection
 * to RegisterFormActions and RegisterSingletons and returns it for chaining. The container reads
 * these entries only when the provider is built, so line order matters only where one service type
 * is registered more than once: a single resolve gets the last entry, while an enumerable resolve
 * gets every entry in order.
 */
using Pelravel.Responder.App.ViewModels.Records;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.CaseReport;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Forms.Entity;
using Pelravel.Responder.App.ViewModels.Records.Forms.Printing;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.MenuItems;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.Audio;
using Pelravel.Responder.App.ViewModels.Records.Notes.Clipboard;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.App.ViewModels.Records.Notes.Photo;
using Pelravel.Responder.App.ViewModels.Records.Notes.Tags;
using Pelravel.Responder.App.ViewModels.Records.Notes.Video;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.App.ViewModels.Records.Notifications;
using Pelravel.Responder.App.ViewModels.Records.StatusBarItems;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection
{
    public static partial class RecordsServiceCollectionExtension
    {
        /// <summary>
        /// Must run before the service provider is built, because a provider that already exists
        /// does not see entries added later. Calling it twice adds every entry twice. Single
        /// resolves stay the same, but enumerable resolves of the menu, status bar and sign-out
        /// types would return doubled items.
        /// </summary>
        public static IServiceCollection AddRecordsViewModelComponents( this IServiceCollection services )
        {
            services.AddTransient<MainViewModel>();

            // Incident Folder
            services.AddTransient<WorkspaceViewModel>();
            services.AddTransient<ToDoTimelineViewModel>();
            services.AddTransient<AllItemsTimelineViewModel>();
            // Registered against the interface, so a consumer asking for ICreateMenuItemProvider
            // receives RecordsCreateMenuItemProvider unless a later entry for the same interface
            // replaces it for single resolves.
            services.AddTransient<ICreateMenuItemProvider, RecordsCreateMenuItemProvider>();
            services.AddTransient<RecordsCreateMenuGroup>();

            // Forms
            services.AddTransient<FormMagicModeViewModel>();
            services.AddTransient<FullFormManagingViewModel>();
            services.AddTransient<FormExpandedViewModel>();
            services.AddTransient<FormViewModel>();
            services.AddTransient<IncidentFolderViewModel>();
            services.AddTransient<CallForServiceViewModel>();
            services.AddTransient<CallForServiceSearchViewModel>();
            services.AddTransient<IExistingFormSelectorViewModel, ExistingFormSelectorViewModel>();
            services.AddTransient<SelectEntitiesFromFormViewModel>();
            services.AddTransient<DisplayCallForServiceViewModel>();
            services.AddTransient<IVictimReceiptWorkflowViewModel, VictimReceiptWorkflowViewModel>();
            services.AddTransient<ChooseVictimViewModel>();
            services.AddTransient<ChooseVictimEmailViewModel>();
            services.AddTransient<ChooseVictimTelephoneViewModel>();
            services.AddTransient<IssueVictimReceiptViewModel>();
            services.AddTransient<VictimReceiptDataViewModel>();
            services.AddTransient<ViewVictimReceiptViewModel>();
            services.AddTransient<FormInfoDialogViewModel>();
            services.AddTransient<FormReviewViewModel>();
            services.AddTransient<FormDevReviewViewModel>();
            services.AddTransient<FormReadOnlyViewModel>();
            services.AddTransient<DuplicateFormViewModel>();
            services.AddTransient<FormPrintPreviewViewModel>();
            services.AddTransient<SubmissionFormViewModel>();

            // Form Workflow
            services.AddTransient<RecallFormViewModel>();
            services.AddTransient<SubmissionFormDialogViewModel>();
            services.AddTransient<RecallFormDialogViewModel>();

            // Form Actions
            services.AddTransient<OptionalOnlineMessageViewModel>();
            services.AddTransient<IRecordsNotifier, RecordsNotifier>();
            services.AddTransient<PreviewViewModel>();
            services.AddTransient<MediaDialogViewModel>();
            services.AddTransient<RecordAudioDialogViewModel>();
            services.AddTransient<AudioPlayerDialogViewModel>();
            // NavigationMenuItem and CreateMenuItem are base types. Registering concrete items
            // under them lets a consumer that takes IEnumerable<NavigationMenuItem> or
            // IEnumerable<CreateMenuItem> receive this item along with every other entry for the
            // same base type.
            services.AddTransient<NavigationMenuItem, WorkspaceNavigationMenuItem>();
            services.AddTransient<CreateMenuItem, NotesCreateMenuItem>();
            services.AddTransient<RecordVideoDialogViewModel>();
            services.AddTransient<PhotoCaptureDialogViewModel>();
            services.AddTransient<FileImportDialogViewModel>();
            services.AddTransient<NoteSetDescriptionDialogViewModel>();

            // Note Items
            services.AddTransient<NoteItemCollection>();
            // Each note and evidence item kind is its own transient entry, so a collection that
            // resolves several items receives separate instances rather than one shared object.
            services.AddTransient<NoteItemTextViewModel>();
            services.AddTransient<NoteItemVideoViewModel>();
            services.AddTransient<NoteItemFileViewModel>();
            services.AddTransient<NoteItemPhotoViewModel>();
            services.AddTransient<NoteItemAudioViewModel>();
            services.AddTransient<NoteEvidenceItemInfoViewModel>();
            services.AddTransient<EvidenceItemCollection>();
            services.AddTransient<EvidenceItemVideoViewModel>();
            services.AddTransient<EvidenceItemFileViewModel>();
            services.AddTransient<EvidenceItemPhotoViewModel>();
            services.AddTransient<EvidenceItemAudioViewModel>();
            services.AddTransient<EvidenceItemPdfFileViewModel>();
            services.AddTransient<EditLinkedRecordViewModel>();
            services.AddTransient<EditLinkedRecordFormViewModel>();
            services.AddTransient<EditLinkedRecordActions>();
            services.AddTransient<ViewLinkedRecordsViewModel>();
            services.AddTransient<LinkToRecordViewModel>();
            services.AddTransient<FixConflictedLinkViewModel>();
            services.AddTransient<NoteLinkViewModel>();
            services.AddTransient<NewNoteLinkViewModel>();

            // Note
            services.AddTransient<NoteViewModel>();
            services.AddTransient<NoteEditingViewModel>();
            services.AddTransient<NoteLinkedRecordsViewModel>();
            services.AddTransient<NoteTagsViewModel>();
            services.AddTransient<EditTagsDialogViewModel>();
            services.AddTransient<NoteWorkspaceItem>();
            services.AddTransient<NoteWorkspaceItemCollection>();
            services.AddTransient<NoteCommands>();
            services.AddTransient<NoteSyncSummary>();
            // As with the menu items, the status bar item and the sign-out participant are
            // registered under shared base types, so an enumerable resolve gathers them with any
            // others of their kind.
            services.AddTransient<StatusBarItemViewModel, GlobalSyncStatusBarItem>();
            services.AddTransient<ISignOutAware, GlobalSyncSignOutViewModel>();
            services.AddTransient<GlobalUploadMonitorViewModel>();
            // Both caches are transient, so two consumers that each resolve WorkspaceCache get
            // separate instances from the container and do not share one through it.
            services.AddTransient<WorkspaceCache>();
            services.AddTransient<WorkspaceCacheGrouped>();

            // Adds the form action view models to this same collection. The return value is
            // ignored because it is the same collection object that was passed in.
            RegisterFormActions(services);
            // Runs after every transient entry above. If it registers a service type that was
            // already added here, a single resolve of that type returns its entry instead of the
            // transient one.
            RegisterSingletons(services);

            return services;
        }

        /// <summary>
        /// Public, so the form actions can be registered without the rest of the records
        /// components. It only appends entries and returns the collection it was given, which
        /// allows calls to be chained.
        /// </summary>
        public static IServiceCollection RegisterFormActions(this IServiceCollection services)
        {
            // The factory is transient like the action view models around it, so each consumer
            // that resolves IFormActionViewModelFactory receives a new factory instance.
            services.AddTransient<IFormActionViewModelFactory, FormActionViewModelFactory>();
            services.AddTransient<FormActionsViewModel>();
            services.AddTransient<SimpleFormActionViewModel>();
            services.AddTransient<SubmitWorkflowActionViewModel>();
            services.AddTransient<RecallWorkflowActionViewModel>();
            services.AddTransient<WorkflowActionViewModel>();
            services.AddTransient<FormActionMenuViewModel>();
            services.AddTransient<CopyToFormActionViewModel>();
            services.AddTransient<CopyFromFormActionViewModel>();
            services.AddTransient<MagicModeActionViewModel>();
            services.AddTransient<CitationIssueWorkflowViewModel>();
            services.AddTransient<CitationReviewActionViewModel>();
            services.AddTransient<CaptureSignatureActionViewModel>();
            services.AddTransient<CaseReportReviewViewModel>();
            services.AddTransient<CaseReportVictimReceiptViewModel>();

            return services;
        }

        /// <summary>
        /// The records services that keep state for the whole program, or need none, each created
        /// once: the media dialog state that answers playback and record messages, the global sync
        /// status that the workspace and the status bar show, the notes
        /// clipboard that clears note data when a session starts or ends, entity copying into
        /// forms, its menu items, and the incident record navigation.
        /// </summary>
        private static IServiceCollection RegisterSingletons(IServiceCollection services)
        {
            services.AddSingleton<MediaDialogState>();
            services.AddSingleton<IGlobalSyncViewModel, GlobalSyncViewModel>();
            services.AddSingleton<INotesClipboardManager, ISessionAware, NotesClipboardManager>();
            services.AddSingleton<IEntityFormCopyService, EntityFormCopyService>();
            services.AddSingleton<IRecordsEntityFormCopyMenuItemProvider, RecordsEntityFormCopyMenuItemProvider>();
            services.AddSingleton<IIncidentRecordsNavigationService, IncidentRecordsNavigationService>();

            return services;
        }
    }
}
