/*
 * Builds the preview shown for a note in the workspace. From the note's text count and evidence
 * count it picks a display type, then creates the first text item, the earliest media item, or up
 * to three of the earliest media items. Refresh runs once in Initialize and again, through the
 * dispatch service, whenever the note finishes editing or its item collection updates. Every
 * refresh destroys the preview view models it created before building new ones, and Destroy
 * detaches both handlers and clears whatever remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Workspace
{
    public class NoteWorkspaceItemCollection : BaseLoggingViewModel, IParameterizedViewModel<INote>
    {
        /// <summary>
        /// Upper bound on previews in media-only mode; fewer evidence items simply yield a shorter
        /// list.
        /// </summary>
        private const int TopMediaCount = 3;

        private INote _note;

        public NoteWorkspaceItemCollection(ILogger<NoteWorkspaceItemCollection> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public void Initialize(INote note)
        {
            _note = note;

            _note.EditingComplete += NoteOnEditingComplete;
            _note.Items.Updated += ItemsOnUpdated;

            Refresh();
        }

        /// <summary>
        /// Each display type fills only its own preview members and leaves the others null.
        /// </summary>
        public NoteWorkspaceDisplayType DisplayType { get; private set; }

        public int TextCount { get; private set; }
        public bool HasText => TextCount > 0;

        public int MediaCount { get; private set; }
        public bool HasMedia => MediaCount > 0;

        public NoteItemTextViewModel FirstText { get; private set; }
        public BaseEvidenceItemViewModel FirstMedia { get; private set; }
        public IReadOnlyList<BaseEvidenceItemViewModel> TopMedia { get; private set; }

        private void ItemsOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        private void NoteOnEditingComplete(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(Refresh);
        }

        /// <summary>
        /// Example: TextCount 2 and MediaCount 0 give TextOnly, so only FirstText is built;
        /// TextCount 0 and MediaCount 5 give MediaOnly, so TopMedia holds the three earliest;
        /// counts of 1 and 1 give TextAndMedia with FirstText and FirstMedia.
        /// </summary>
        private void Refresh()
        {
            var items = _note.Items;
            TextCount = items.TextCount;
            MediaCount = _note.EvidenceItems.EvidenceCount;

            if (HasText && HasMedia)
            {
                DisplayType = NoteWorkspaceDisplayType.TextAndMedia;
            }
            else if (HasMedia)
            {
                DisplayType = NoteWorkspaceDisplayType.MediaOnly;
            }
            else if (HasText)
            {
                DisplayType = NoteWorkspaceDisplayType.TextOnly;
            }
            else
            {
                DisplayType = NoteWorkspaceDisplayType.None;
            }

            RefreshFromDisplayType();
        }

        private void RefreshFromDisplayType()
        {
            // The collection owns its preview view models, so the old ones are destroyed before
            // new ones replace them.
            ClearAll();

            switch (DisplayType)
            {
                case NoteWorkspaceDisplayType.TextAndMedia:
                    UpdateTextAndMediaDisplay();
                    break;
                case NoteWorkspaceDisplayType.MediaOnly:
                    UpdateMediaOnlyDisplay();
                    break;
                case NoteWorkspaceDisplayType.TextOnly:
                    UpdateTextOnlyDisplay();
                    break;
                default:
                    break;
            }
        }

        private void UpdateTextAndMediaDisplay()
        {
            SetFirstTextItem();
            SetFirstMediaItem();
        }

        private void UpdateMediaOnlyDisplay()
        {
            SetTopMediaItems();
        }

        private void UpdateTextOnlyDisplay()
        {
            SetFirstTextItem();
        }

        private void ClearAll()
        {
            FirstText?.Destroy();
            FirstText = null;

            FirstMedia?.Destroy();
            FirstMedia = null;

            TopMedia?.ForEach(x => x.Destroy());
            TopMedia = null;
        }

        private void SetFirstTextItem()
        {
            // Takes the first text item in the collection's enumeration order; if none is found,
            // FirstText stays null.
            var firstText = _note.Items.Values
                .OfType<ITextNoteItem>()
                .FirstOrDefault();

            if (firstText != null)
            {
                // The cast assumes the factory returns a NoteItemTextViewModel for a text item.
                FirstText = (NoteItemTextViewModel)_uiContext.CreateNoteItemViewModel(firstText);
            }
        }

        private void SetFirstMediaItem()
        {
            // In OrderBy a null date sorts before every real date, so an evidence item without a
            // display date is picked ahead of dated ones; ties keep collection order because
            // OrderBy is stable.
            var firstMedia = _note.EvidenceItems.Values
                .OrderBy(GetDisplayDate)
                .FirstOrDefault();

            if (firstMedia != null)
            {
                FirstMedia = CreateEvidenceItemViewModel(firstMedia);
            }
        }

        private void SetTopMediaItems()
        {
            var media = _note.EvidenceItems.Values
                .OrderBy(GetDisplayDate)
                .Take(TopMediaCount);
            // ToList runs the query once, so each evidence view model is created a single time and
            // ClearAll later destroys those same instances.
            TopMedia = media.Select(CreateEvidenceItemViewModel).ToList();
        }

        private static DateTimeOffset? GetDisplayDate(INoteEvidenceItemReferences item)
        {
            return item.EvidenceItem.GetDisplayDate();
        }

        private BaseEvidenceItemViewModel CreateEvidenceItemViewModel(INoteEvidenceItemReferences media)
        {
            return _uiContext.CreateNoteEvidenceItemViewModel(_note, media.EvidenceItem);
        }

        public void Destroy()
        {
            // Detaching first means later note events no longer queue refreshes that would rebuild
            // what ClearAll just destroyed.
            _note.EditingComplete -= NoteOnEditingComplete;
            _note.Items.Updated -= ItemsOnUpdated;

            ClearAll();
        }
    }
}
