/*
 * Wraps one note as an entry in a workspace list. Initialize stores the note, creates its
 * commands, caches the client id and the local creation and modification times, and subscribes to
 * the note's to-do and content events. The heavier child view models (items, links, tags, sync
 * summary) are built only once the entry has been both initialized and loaded in view, whichever
 * happens second. Note events are re-dispatched on the UI thread, refresh the modification time or
 * to-do state, and raise ItemChanged for whoever listens. Destroy reverses the subscriptions and
 * tears down the children.
 */
using System;
using System.Collections.Generic;
using Pelravel.AmpedResponder.Mobile.Core.ModuleService.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.MenuItems;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;
using Pelravel.Responder.Records.ViewModels.Notes.Tags;
using Pelravel.Responder.Records.ViewModels.Workspace;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.ViewModels.Notes.Workspace
{
    public class NoteWorkspaceItem :
        LoggingBaseViewModel,
        IParameterizedViewModel<INote>,
        IWorkspaceItem,
        ITrackIsLoaded,
        IDestructible
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _uiContext;
        private readonly IFeatureService _featureService;

        /// <summary>
        /// Created on the first enumeration of MenuItemViewModels and reused afterwards.
        /// </summary>
        private ToDoItemMenuItemViewModel _overrideToDoMenuItem;

        private string _clientId;
        private DateTimeOffset? _groupedDateTime;
        private DateTimeOffset? _displayDateTime;
        private DateTimeOffset? _lastModifiedDateTime;

        private NoteWorkspaceItemCollection _items;
        private NoteLinkedRecordsViewModel _noteLinks;
        private NoteSyncSummary _noteSyncSummary;
        private NoteTagsViewModel _noteTags;

        private bool _isLoadedInView = false;
        /// <summary>
        /// Ensures the child view models are created at most once, even though both Initialize and
        /// OnLoadedInView call InitialiseSubItems.
        /// </summary>
        private bool _isInitialized = false;

        public event EventListener<IWorkspaceItem> ItemChanged;

        public NoteWorkspaceItem(
            ILoggerFactory loggerFactory,
            IUiContext uiContext,
            IFeatureService featureService) : base(loggerFactory.CreateLogger<NoteWorkspaceItem>())
        {
            _loggerFactory = loggerFactory;
            _uiContext = uiContext;
            _featureService = featureService;
        }

        public void Initialize(INote note)
        {
            this.Note = note;
            var model = note;

            this.NoteCommands = _uiContext.ParameterizedViewModelFactory.CreateViewModel<Workspace.NoteCommands, INote>(model);

            _clientId = this.Note.ClientId;

            // The conversion to local time comes first, so the day boundary is the user's. The
            // .Date step then drops the time of day: notes created at 09:10 and 17:45 on the same
            // local day share one grouping value.
            _groupedDateTime = this.Note.MetaData.CreationTime.ToLocalTime().Date;
            _displayDateTime = this.Note.MetaData.CreationTime.ToLocalTime();
            // Goes through the property setter so bindings are notified, unlike the two fields set
            // above.
            LastModifiedDateTime = this.Note.MetaData.LastModificationTime.ToLocalTime();

            this.Note.IsToDoChanged += NoteOnIsToDoChanged;
            this.Note.EditingComplete += NoteOnContentChanged;
            this.Note.UpdatedFromServer += NoteOnContentChanged;

            this.InitialiseSubItems();
        }

        public INote Note { get; private set; }

        /// <summary>
        /// Set only through InitialiseFilter.
        /// </summary>
        public WorkspaceFilter Filter { get; private set; }

        public NoteCommands NoteCommands { get; private set; }
        public NoteWorkspaceItemCollection Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public NoteLinkedRecordsViewModel NoteLinks
        {
            get => _noteLinks;
            private set => SetProperty(ref _noteLinks, value);
        }

        public NoteTagsViewModel NoteTags
        {
            get => _noteTags;
            private set => SetProperty(ref _noteTags, value);
        }

        public NoteSyncSummary NoteSyncSummary
        {
            get => _noteSyncSummary;
            private set => SetProperty(ref _noteSyncSummary, value);
        }

        public string ClientId => _clientId;
        public DateTimeOffset? GroupedDateTime => _groupedDateTime;
        public DateTimeOffset? CreatedDateTime => _displayDateTime;
        public DateTimeOffset? LastModifiedDateTime
        {
            get => _lastModifiedDateTime;
            private set => SetProperty(ref _lastModifiedDateTime, value);
        }

        /// <summary>
        /// Formats the local creation time, not the last modification time.
        /// </summary>
        public virtual string Timestamp => _displayDateTime.ToTimeDisplayValue();

        /// <summary>
        /// Constant true for every note.
        /// </summary>
        public bool HasReadPermissions => true;

        /// <summary>
        /// Yields exactly one entry: the cached to-do menu item.
        /// </summary>
        public IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get { yield return _overrideToDoMenuItem ?? (_overrideToDoMenuItem = CreateToDoMenuItem()); }
        }

        public bool IsToDo => Note.IsToDo;
        public bool IsToDoOverridable => Note.IsToDoOverridable;

        private ActionCommand _overrideToDoCommand;
        public ActionCommand OverrideToDoCommand =>
            _overrideToDoCommand ?? (_overrideToDoCommand = new ActionCommand(OverrideToDo));


        private ToDoItemMenuItemViewModel CreateToDoMenuItem()
        {
            return new ToDoItemMenuItemViewModel(
                _loggerFactory.CreateLogger<MenuItemViewModel>(),
                this,
                _uiContext,
                OverrideToDoCommand);
        }

        public void OnLoadedInView()
        {
            _isLoadedInView = true;
            this.InitialiseSubItems();
        }

        /// <summary>
        /// Returns early until OnLoadedInView has run and a note is set. The first call after both
        /// conditions hold builds all four child view models from the same note.
        /// </summary>
        private void InitialiseSubItems()
        {
            if (!_isLoadedInView || _isInitialized || Note == null)
            {
                return;
            }


            _isInitialized = true;



            var model = Note;

            this.Items = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteWorkspaceItemCollection, INote>(model);
            this.NoteLinks = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkedRecordsViewModel, INote>(model);
            this.NoteTags = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteTagsViewModel, INote>(model);
            this.NoteSyncSummary = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteSyncSummary, INote>(model);
        }

        /// <summary>
        /// Returns the same instance so the call can be chained.
        /// </summary>
        public IWorkspaceItem InitialiseFilter(WorkspaceFilter filter)
        {
            this.Filter = filter;
            return this;
        }

        public bool ContainsTextFilter(string textFilter)
        {
            return this.Note.ContainsText(textFilter);
        }

        /// <summary>
        /// Being async void, callers cannot await the navigation or observe its failure.
        /// </summary>
        public async void NavigateEdit()
        {
            await _uiContext.NavigationService.NavigateNoteAsync(this.Note);
        }

        /// <summary>
        /// Flips the note's current to-do state.
        /// </summary>
        private void OverrideToDo()
        {
            Note.OverrideToDo(!Note.IsToDo);
        }

        /// <summary>
        /// Dispatches to the UI thread before raising ItemChanged and the IsToDo notification, so
        /// listeners and bindings run there.
        /// </summary>
        private void NoteOnIsToDoChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                ItemChanged?.Invoke(this);
                RaisePropertyChanged(nameof(this.IsToDo));
            });
        }

        /// <summary>
        /// Shared by EditingComplete and UpdatedFromServer. It re-reads the modification time on
        /// the UI thread and then notifies listeners.
        /// </summary>
        private void NoteOnContentChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                LastModifiedDateTime = this.Note.MetaData.LastModificationTime.ToLocalTime();

                ItemChanged?.Invoke(this);
            });
        }

        /// <summary>
        /// Requires Initialize to have run, because Note is dereferenced. The child view models
        /// stay null if the entry never loaded in view, hence the null-conditional calls.
        /// NoteCommands is destroyed only if it implements IDestructible. Enumerating
        /// MenuItemViewModels creates the to-do menu item if it was never requested, and then
        /// destroys it.
        /// </summary>
        public void Destroy()
        {
            Note.IsToDoChanged -= NoteOnIsToDoChanged;
            Note.EditingComplete -= NoteOnContentChanged;
            Note.UpdatedFromServer -= NoteOnContentChanged;

            this.Items?.Destroy();
            this.NoteLinks?.Destroy();
            this.NoteTags?.Destroy();
            this.NoteSyncSummary?.Destroy();
            (this.NoteCommands as IDestructible)?.Destroy();

            this.MenuItemViewModels?.ForEach(x => x.Destroy());
        }
    }
}
