/*
 * Wraps one note as a workspace list item. Initialize stores the note, builds its command set,
 * caches its client id and local creation and modification times, and subscribes to the note's
 * to-do, editing-complete and server-update events. The heavier child view models (preview items,
 * links, tags and sync summary) are only built once the item has both been initialized and been
 * loaded in the view. Note events are handed to the dispatch service, which refreshes the affected
 * properties and raises ItemChanged. Destroy detaches those handlers and tears down every child
 * the item owns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.MenuItems;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Tags;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Workspace
{
    public class NoteWorkspaceItem : BaseLoggingViewModel, IParameterizedViewModel<INote>, IWorkspaceItem
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IFeatureService _featureService;
        /// <summary>
        /// Built lazily on the first enumeration of MenuItemViewModels and reused after that.
        /// </summary>
        private ToDoItemMenuItemViewModel _overrideToDoMenuItem;
        private string _clientId;
        private DateTimeOffset? _groupedDateTime;
        private DateTimeOffset? _displayDateTime;
        private bool _isLoadedInView;
        /// <summary>
        /// Together with _isLoadedInView this gates InitialiseSubItems, so the children are built
        /// exactly once.
        /// </summary>
        private bool _isInitialized;
        private ActionCommandBase _overrideToDoCommand;
        private ActionCommandBase _editCommand;

        public NoteWorkspaceItem(IUiContext uiContext, IFeatureService featureService) : base(uiContext.LoggerFactory.CreateLogger<NoteWorkspaceItem>(), uiContext)
        {
            _loggerFactory = uiContext.LoggerFactory;
            _featureService = featureService;
        }

        public void Initialize(INote note)
        {
            Note = note;
            NoteCommands = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteCommands, INote>(note);

            _clientId = Note.ClientId;
            // The time is converted to local before taking the date, so a note created at 23:30
            // UTC and viewed in UTC+2 (01:30 local) groups under the next day.
            _groupedDateTime = Note.MetaData.CreationTime.ToLocalTime().Date;
            _displayDateTime = Note.MetaData.CreationTime.ToLocalTime();
            LastModifiedDateTime = Note.MetaData.LastModificationTime.ToLocalTime();

            // The note holds references to these handlers until Destroy removes them, so Destroy
            // must be called when the item is dropped.
            Note.IsToDoChanged += NoteOnIsToDoChanged;
            Note.EditingComplete += NoteOnContentChanged;
            Note.UpdatedFromServer += NoteOnContentChanged;

            // Does nothing unless OnLoadedInView has already run; whichever of the two calls comes
            // second builds the children.
            InitialiseSubItems();
        }

        public INote Note { get; private set; }
        public NoteCommands NoteCommands { get; private set; }

        public event EventListener<IWorkspaceItem> ItemChanged;

        public WorkspaceFilter Filter { get; private set; }
        public NoteWorkspaceItemCollection Items { get; private set; }
        public NoteLinkedRecordsViewModel NoteLinks { get; private set; }
        public NoteTagsViewModel NoteTags { get; private set; }
        public NoteSyncSummary NoteSyncSummary { get; private set; }

        public IncidentFolderViewModel ParentFolder { get; private set; }

        /// <summary>
        /// Stays null until the sub-items are built or the note's content changes.
        /// </summary>
        public string Description { get; private set; }

        public WorkspaceItemType ItemType => WorkspaceItemType.Note;
        public string ClientId => _clientId;
        public DateTimeOffset? GroupedDateTime => _groupedDateTime;
        public DateTimeOffset? CreatedDateTime => _displayDateTime;
        public DateTimeOffset? LastModifiedDateTime { get; private set; }
        /// <summary>
        /// Notes are always reported as readable.
        /// </summary>
        public bool HasReadPermissions => true;

        public IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get
            {
                // The ??= creates the menu item on the first enumeration and caches it, so every
                // enumeration, including the one in Destroy, yields the same instance.
                yield return _overrideToDoMenuItem ??= CreateToDoMenuItem();
            }
        }

        public bool IsToDo => Note.IsToDo;

        /// <summary>
        /// Cached on first use; the extra scope attaches this note to the to-do action the command
        /// reports.
        /// </summary>
        private ActionCommandBase OverrideToDoCommand =>
            _overrideToDoCommand ??= CreateCommand(UserAction.ToDoStatusChanged, OverrideToDo)
                .WithAdditionalScopes(s => s.Note(Note));

        private ToDoItemMenuItemViewModel CreateToDoMenuItem()
        {
            return new ToDoItemMenuItemViewModel(_loggerFactory.CreateLogger<ToDoItemMenuItemViewModel>(), this, _uiContext, OverrideToDoCommand);
        }

        public ActionCommandBase EditCommand => _editCommand ??= CreateCommand(UserAction.EditRecord, NavigateEdit);

        public void OnLoadedInView()
        {
            _isLoadedInView = true;
            InitialiseSubItems();
        }

        private void InitialiseSubItems()
        {
            // The Note null check covers OnLoadedInView arriving before Initialize; _isInitialized
            // stops a second load from building new children that would replace the old ones
            // without destroying them.
            if (_isLoadedInView && !_isInitialized && Note != null)
            {
                _isInitialized = true;

                var n = Note;
                Items = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteWorkspaceItemCollection, INote>(n);
                NoteLinks = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkedRecordsViewModel, INote>(n);
                NoteTags = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteTagsViewModel, INote>(n);
                NoteSyncSummary = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteSyncSummary, INote>(n);

                Description = Note.Description;

                RaisePropertyChanged(nameof(Items));
                RaisePropertyChanged(nameof(NoteLinks));
                RaisePropertyChanged(nameof(NoteTags));
                RaisePropertyChanged(nameof(NoteSyncSummary));
                RaisePropertyChanged(nameof(Description));
            }
        }

        public void InitialiseFilter(WorkspaceFilter filter)
        {
            Filter = filter;
        }

        public string NoteLabel => Note.ChooseNote(Resources.Notes_Note, Resources.Notes_Collection);

        public bool ContainsTextFilter(string textFilter, bool forTodo)
        {
            // Matches when the label contains the keyword regardless of case, or when the note's
            // own text search finds it.
            return TextHelper.TextContainsKeyword(NoteLabel, textFilter, StringComparison.OrdinalIgnoreCase)
                || Note.ContainsText(textFilter);
        }

        public void NavigateEdit()
        {
            _uiContext.NavigationService.NavigateNoteAsync(Note);
        }

        public void NavigateEditInDialog()
        {
            _uiContext.ShowNoteDialog(Note);
        }

        public void SetParentFolder(IncidentFolderViewModel parentFolder)
        {
            ParentFolder = parentFolder;
        }

        private void OverrideToDo()
        {
            // Passes the negation of the current state, so repeated invocations alternate between
            // to-do and not to-do.
            Note.OverrideToDo(!Note.IsToDo);
        }

        private void NoteOnIsToDoChanged(object sender, EventArgs e)
        {
            // The work is handed to the dispatch service rather than being done on the thread that
            // raised the note event.
            _uiContext.DispatchService.InvokeAsync
            (
                () =>
                {
                    // ItemChanged is raised before the IsToDo property notification, so workspace
                    // listeners see the change first.
                    ItemChanged?.Invoke(this);
                    RaisePropertyChanged(nameof(IsToDo));
                }
            );
        }

        /// <summary>
        /// Shared by EditingComplete and UpdatedFromServer, so local edits and server updates
        /// refresh the same properties.
        /// </summary>
        private void NoteOnContentChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync
            (
                () =>
                {
                    // Updated even when the sub-items have not been built, so Description can
                    // become non-null before the item is loaded in view.
                    Description = Note.Description;

                    LastModifiedDateTime = Note.MetaData.LastModificationTime.ToLocalTime();

                    RaisePropertyChanged(nameof(Description));
                    RaisePropertyChanged(nameof(LastModifiedDateTime));

                    ItemChanged?.Invoke(this);
                }
            );
        }

        #region IDestructible Support
        public void Destroy()
        {
            // Handlers are detached before the children are destroyed, so later note events no
            // longer reach this item.
            Note.IsToDoChanged -= NoteOnIsToDoChanged;
            Note.EditingComplete -= NoteOnContentChanged;
            Note.UpdatedFromServer -= NoteOnContentChanged;

            // The null-conditional calls cover children that were never built because the item was
            // never loaded in view.
            Items?.Destroy();
            NoteLinks?.Destroy();
            NoteTags?.Destroy();
            NoteSyncSummary?.Destroy();
            NoteCommands?.Destroy();

            // Enumerating here creates the to-do menu item if the view never asked for it, and
            // then destroys it.
            MenuItemViewModels?.ForEach(x => x.Destroy());
        }
        #endregion
    }
}
