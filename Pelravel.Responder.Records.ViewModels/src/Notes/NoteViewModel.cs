/*
 * Presents one note for viewing and editing. Initialize stores the note, creates the
 * linked-records, tags, commands and sync-summary child view models through the parameterized
 * factory, subscribes to the note's server-update and editing-complete events, and builds the item
 * view models from Note.Items. Those events are marshalled through the dispatch service and then
 * rebuild the item collection. Opening the sync flyout wraps the current items in an
 * UploadingNoteItems, and closing it destroys that wrapper. Initialize must run before any member
 * that reads Note, and Destroy undoes the subscriptions and tears down the children.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Pelravel.AmpedResponder.Mobile.Core.ConfigurationService.Data;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Factories;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;
using Pelravel.Responder.Records.ViewModels.Notes.Tags;
using Pelravel.Responder.Records.ViewModels.Notes.Workspace;
using Pelravel.Responder.Records.ViewModels.Navigation;
using System;
using System.IO;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Notes
{
      public class NoteViewModel : LoggingBaseViewModel,
        IParameterizedViewModel<INote>,
        IEditableNoteViewModel
    {
        private readonly INoteItemViewModelFactory _itemFactory;
        private readonly IUiContext _uiContext;

        /// <summary>
        /// Replaced wholesale on every rebuild, and the previous instance is destroyed first.
        /// </summary>
        private NoteItemCollection _noteItemViewModels;
        /// <summary>
        /// Non-null only while the sync flyout is open.
        /// </summary>
        private UploadingNoteItems _uploadingNoteItems;
        private bool _isSyncFlyoutOpen;

        /// <summary>
        /// Raised by AddMediaNote, whose return value is whatever NoteItem a handler sets on the
        /// args; with no subscriber nothing sets it.
        /// </summary>
        public event EventHandler<NewItemEventArgs> AddItemAtPosition;
        public event EventHandler OnItemsChanged;

        public NoteViewModel(
            ILogger<NoteViewModel> logger,
            IUiContext uiContext,
            INoteItemViewModelFactory itemFactory) : base(logger)
        {
            _uiContext = uiContext;
            _itemFactory = itemFactory;
        }

        public void Initialize(INote note)
        {
            this.Note = note;

            // Each child receives the same note instance that this view model wraps.
            this.NoteLinks = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkedRecordsViewModel, INote>(note);
            this.NoteTags = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteTagsViewModel, INote>(note);
            this.NoteCommands = _uiContext.ParameterizedViewModelFactory.CreateViewModel<Workspace.NoteCommands, INote>(note);
            this.NoteSyncSummary = _uiContext.ParameterizedViewModelFactory.CreateViewModel<Workspace.NoteSyncSummary, INote>(note);

            // Destroy removes exactly these two handlers, so a second Initialize without Destroy
            // would subscribe twice.
            this.Note.UpdatedFromServer += NoteOnUpdatedFromServer;
            this.Note.EditingComplete += NoteOnEditingComplete;


            // Refresh passes true, so the first item collection is built here.
            this.Refresh();
        }

        public string ClientId => this.Note.ClientId;

        public INote Note { get; private set; }
        public NoteLinkedRecordsViewModel NoteLinks { get; private set; }
        public NoteTagsViewModel NoteTags { get; private set; }
        public NoteSyncSummary NoteSyncSummary { get; private set; }
        public NoteCommands NoteCommands { get; private set; }

        public INoteItemViewModelCollection NoteItemViewModels => _noteItemViewModels;

        public UploadingNoteItems UploadingNoteItems
        {
            get => _uploadingNoteItems;
            private set => SetProperty(ref _uploadingNoteItems, value);
        }

        public DateTimeOffset? DisplayDateTime => this.Note.MetaData.CreationTime.ToLocalTime();

        private ActionCommand<IMediaNoteItem> _galleryItemClickedCommand;
        /// <summary>
        /// The command is created on first access and cached after that.
        /// </summary>
        public ActionCommand<IMediaNoteItem> GalleryItemClickedCommand =>
            _galleryItemClickedCommand ?? (_galleryItemClickedCommand = new ActionCommand<IMediaNoteItem>(GalleryItemClicked));

        public bool IsSyncFlyoutOpen
        {
            get => _isSyncFlyoutOpen;
            set
            {
                // SetProperty reports whether the value changed, so setting false while the flyout
                // is already closed destroys nothing.
                if (SetProperty(ref _isSyncFlyoutOpen, value))
                {
                    OnSyncFlyoutOpenChanged();
                }
            }
        }

        private void OnSyncFlyoutOpenChanged()
        {
            if (this.IsSyncFlyoutOpen)
            {
                // Built over the collection that exists now; because a rebuild first closes the
                // flyout, this wrapper never outlives the collection it wraps.
                this.UploadingNoteItems = new UploadingNoteItems(this.NoteItemViewModels, _uiContext);
            }
            else
            {
                this.UploadingNoteItems?.Destroy();
                this.UploadingNoteItems = null;
            }
        }

        public void Refresh()
        {
            this.PopulateNoteItemViewModels(true);
        }

        public void Edit(Action edit)
        {
            Note.Edit(edit);
        }

        public INoteItem AddMediaNote(IEvidenceItem item)
        {
            // Hands the evidence item to whichever view handles insertion, so the new item can be
            // placed at a position the view chooses.
            var e = new NewItemEventArgs(item);
            this.AddItemAtPosition?.Invoke(this, e);

            return e.NoteItem;
        }

        public bool ContainsTextFilter(string textFilter)
        {
            return this.Note.ContainsText(textFilter);
        }

        public void StopEditing()
        {
            this.Note.StopEditing();
        }

        private void NoteOnUpdatedFromServer(object sender, ServerUpdateEventArgs e)
        {
            // The rebuild goes through the dispatch service rather than running on the thread that
            // raised the event.
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                // When the server update did not change the body, IsBodyUpdated is false and
                // nothing is rebuilt.
                PopulateNoteItemViewModels(e.IsBodyUpdated);
            });
        }

        private void DestroyNoteItemViewModels()
        {
            _noteItemViewModels?.Destroy();
        }

        private void PopulateNoteItemViewModels(bool refreshItems)
        {
            // With false this method does nothing, which lets server updates that leave the body
            // unchanged keep the existing item view models.
            if (refreshItems)
            {
                // Closing the flyout first destroys the UploadingNoteItems that still wraps the
                // old collection before that collection is destroyed.
                this.IsSyncFlyoutOpen = false;

                DestroyNoteItemViewModels();
                // One item view model per entry in Note.Items, created by the item factory in the
                // dictionary's enumeration order.
                _noteItemViewModels = new NoteItemCollection(
                    Note,
                    Note.Items.Values.Select(item => _itemFactory.Create(item)).ToList(),
                    _itemFactory,
                    _uiContext);

                RaisePropertyChanged(nameof(NoteItemViewModels));
                // The flyout was just closed, so this tells bindings that UploadingNoteItems is
                // now null.
                RaisePropertyChanged(nameof(UploadingNoteItems));
                OnItemsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void GalleryItemClicked(IMediaNoteItem galleryItem)
        {
            await _uiContext.NavigationService.NavigateNoteGalleryAsync(this, galleryItem);
        }

        private void NoteOnEditingComplete(object sender, EventArgs e)
        {
            // Unlike a server update, a finished edit always rebuilds every item view model.
            _uiContext.DispatchService.InvokeAsync(this.Refresh);
        }

        public void Destroy()
        {
            this.Note.UpdatedFromServer -= NoteOnUpdatedFromServer;
            this.Note.EditingComplete -= NoteOnEditingComplete;

            this.NoteLinks?.Destroy();
            this.NoteTags?.Destroy();
            this.NoteSyncSummary?.Destroy();
            this.UploadingNoteItems?.Destroy();
            DestroyNoteItemViewModels();
        }
    }
}
