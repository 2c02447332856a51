/*
 * Registers the Records view models with a Microsoft dependency injection service collection, and
 * every registration written out here is transient, so each resolution builds a new instance.
 * AddRecordsViewModelComponents adds the general, form, victim receipt, print and note
 * registrations, then calls RegisterFormActions and RegisterSingletons on the same collection
 * before returning it. RegisterFormActions is public as well, so it can add just the form action
 * factory and action view models to a collection. Both methods change the collection they are
 * given and return that same instance, which lets calls be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Records.ViewModels;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.CaseReport;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.General;
using Pelravel.Responder.Records.ViewModels.Forms.Entity;
using Pelravel.Responder.Records.ViewModels.MenuItems;
using Pelravel.Responder.Records.ViewModels.Notes;
using Pelravel.Responder.Records.ViewModels.Notes.Audio;
using Pelravel.Responder.Records.ViewModels.Notes.Factories;
using Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;
using Pelravel.Responder.Records.ViewModels.Notes.Media;
using Pelravel.Responder.Records.ViewModels.Notes.Photo;
using Pelravel.Responder.Records.ViewModels.Notes.Tags;
using Pelravel.Responder.Records.ViewModels.Notes.Video;
using Pelravel.Responder.Records.ViewModels.Notes.Workspace;
using Pelravel.Responder.Records.ViewModels.Forms;
using Pelravel.Responder.Records.ViewModels.Forms.Actions.Citation;
using Pelravel.Responder.Records.ViewModels.Forms.Printing;
using Pelravel.Responder.Records.ViewModels.Forms.Workflow;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.StatusBarItems;
using Pelravel.Responder.Records.ViewModels.Sync;
using Pelravel.Responder.Records.ViewModels.Workspace;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Extension methods for adding Records View Models
    /// </summary>
    public static partial class ServiceCollectionExtension
    {
        /// <summary>
        /// Add Records View Models to the specified services
        /// </summary>
        /// <param name="services">The services to update</param>
        /// <returns>The updated services</returns>
        public static IServiceCollection AddRecordsViewModelComponents(this IServiceCollection services)
        {
            // General
            services.AddTransient<MainViewModel>();
            // Concrete types registered without an interface, like this one, are resolved by
            // requesting the class itself.
            services.AddTransient<WorkspaceViewModel>();
            services.AddTransient<ToDoTimelineViewModel>();
            services.AddTransient<AllItemsTimelineViewModel>();
            // Consumers resolving ICreateMenuItemProvider receive a new
            // RecordsCreateMenuItemProvider; this line does not register the concrete class on its
            // own.
            services.AddTransient<ICreateMenuItemProvider, RecordsCreateMenuItemProvider>();

            // Forms
            services.AddTransient<FormExpandedViewModel>();
            // The full namespace ties this registration to the FormViewModel class in the Forms
            // namespace.
            services.AddTransient<Pelravel.Responder.Records.ViewModels.Forms.FormViewModel>();
            services.AddTransient<CallForServiceViewModel>();
            services.AddTransient<CallForServiceSearchViewModel>();
            // Only the interface is registered here, so the selector is obtained by requesting
            // IExistingFormSelectorViewModel.
            services.AddTransient<IExistingFormSelectorViewModel, ExistingFormSelectorViewModel>();
            services.AddTransient<SelectEntitiesFromFormViewModel>();
            services.AddTransient<DisplayCallForServiceViewModel>();

            // Victim Receipt
            services.AddTransient<IVictimReceiptWorkflowViewModel, VictimReceiptWorkflowViewModel>();
            // The chooser and receipt view models below are registered as concrete classes,
            // alongside the interface-mapped IVictimReceiptWorkflowViewModel above.
            services.AddTransient<ChooseVictimViewModel>();
            services.AddTransient<ChooseVictimEmailViewModel>();
            services.AddTransient<ChooseVictimTelephoneViewModel>();
            services.AddTransient<IssueVictimReceiptViewModel>();
            services.AddTransient<VictimReceiptDataViewModel>();
            services.AddTransient<ViewVictimReceiptViewModel>();

            // Form print/preview
            services.AddTransient<FormInfoDialogViewModel>();
            services.AddTransient< FormReviewViewModel>();
            services.AddTransient<FormDevReviewViewModel>();
            services.AddTransient<FormReadOnlyViewModel>();
            services.AddTransient<DuplicateFormViewModel>();
            services.AddTransient<FormPrintPreviewViewModel>();

            // Note
            services.AddTransient<INoteItemViewModelFactory, NoteItemViewModelFactory>();
            services.AddTransient<GalleryViewModel>();
            services.AddTransient<MediaDialogViewModel>();
            services.AddTransient<RecordAudioDialogViewModel>();
            services.AddTransient<AudioPlayerDialogViewModel>();
            // This is registered under the NavigationMenuItem base type. When several
            // registrations share a service type, resolving an IEnumerable of that type yields one
            // instance of each, while resolving the type singly yields the last one added.
            services.AddTransient<NavigationMenuItem, WorkspaceNavigationMenuItem>();
            // The same base-type pattern applies here, so NotesCreateMenuItem appears among all
            // the registered CreateMenuItem instances.
            services.AddTransient<CreateMenuItem, NotesCreateMenuItem>();
            services.AddTransient<RecordVideoDialogViewModel>();
            services.AddTransient<PhotoCaptureDialogViewModel>();
            services.AddTransient<FileImportDialogViewModel>();
            services.AddTransient<EditLinkedRecordViewModel>();
            services.AddTransient<EditLinkedRecordActions>();
            services.AddTransient<ViewLinkedRecordsViewModel>();
            services.AddTransient<LinkToRecordViewModel>();
            services.AddTransient<FixConflictedLinkViewModel>();
            services.AddTransient<NoteLinkViewModel>();
            services.AddTransient<NewNoteLinkViewModel>();
            services.AddTransient<NoteViewModel>();
            services.AddTransient<NoteEditingViewModel>();
            services.AddTransient<NoteLinkedRecordsViewModel>();
            services.AddTransient<NoteTagsViewModel>();
            services.AddTransient<EditTagsDialogViewModel>();
            services.AddTransient<NoteWorkspaceItem>();
            services.AddTransient<NoteWorkspaceItemCollection>();
            services.AddTransient<NoteCommands>();
            services.AddTransient<NoteSyncSummary>();
            // Status bar items and sign-out handlers follow the same pattern, registered under
            // StatusBarItemViewModel and ISignOutAware respectively.
            services.AddTransient<StatusBarItemViewModel, GlobalSyncStatusBarItem>();
            services.AddTransient<ISignOutAware, GlobalSyncSignOutViewModel>();

            // This is called as a plain static method on the same collection. Its return value is
            // that same collection, so ignoring it loses nothing.
            RegisterFormActions(services);
            RegisterSingletons(services);

            // Returning the same instance lets further Add calls be chained after this one.
            return services;
        }

        /// <summary>
        /// Register all the ViewModels required for Form Actions
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection RegisterFormActions(this IServiceCollection services)
        {
            // Form actions
            services.AddTransient<IFormActionViewModelFactory, FormActionViewModelFactory>();
            // FormActionsViewModel is registered right after the factory that builds
            // IFormDetailBarActionViewModel instances from an IForm and an IFormAction.
            services.AddTransient<FormActionsViewModel>();

            // General form action viewmodels
            services.AddTransient<SimpleFormActionViewModel>();
            // Concrete action view models are registered by class, so they are resolved by their
            // exact type, and each resolution yields a fresh instance.
            services.AddTransient<WorkflowActionViewModel>();
            services.AddTransient<FormActionMenuViewModel>();
            services.AddTransient<CopyToFormActionViewModel>();
            services.AddTransient<CopyFromFormActionViewModel>();
            services.AddTransient<MagicModeActionViewModel>();
            services.AddTransient<SimpleWrappedActionViewModel>();

            // Form action workflow viewmodels
            services.AddTransient<CitationIssueWorkflowViewModel>();
            services.AddTransient<CitationCompleteWorkflowViewModel>();

            // CaseReport workflow viewmodels
            services.AddTransient<CaseReportReviewViewModel>();
            services.AddTransient<CaseReportVictimReceiptViewModel>();

            // Returns the collection that was passed in, unchanged apart from the added
            // registrations.
            return services;
        }
    }
}
