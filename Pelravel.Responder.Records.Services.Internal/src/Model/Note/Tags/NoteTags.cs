/*
 * Tracks a note's tags alongside the tag set last known to be on the server, so that local edits
 * can be told apart from server changes. Edits go through the parent note's high-priority edit,
 * which supplies the context used to record a change and raise Updated. When merging, the server's
 * tags are taken outright if nothing changed locally; otherwise server and local tags are unioned
 * if the server has moved on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model.Note.Tags;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Tags
{
    public class NoteTags : INoteTagsInternal
    {
        private readonly INoteInternal _parent;
        private readonly ILogger<NoteTags> _logger;
        private List<Tag> _values;
        /// <summary>
        /// Snapshot of the server's tags, set from the saved note, from a server update or after a
        /// successful send. Local edits never change it.
        /// </summary>
        private List<Tag> _lastKnownServerTags;

        public event EventHandler Updated;

        public NoteTags(INoteInternal parent, ILoggerFactory loggerFactory)
        {
            _parent = parent;
            _logger = loggerFactory.CreateLogger<NoteTags>();
            _values = new List<Tag>();
            _lastKnownServerTags = new List<Tag>();
        }

        public IReadOnlyCollection<Tag> Values => _values;

        public void UpdateTags(IReadOnlyCollection<Tag> tags)
        {
            _parent.EditHighPriority(c => UpdateTags(tags, c));
        }

        /// <summary>
        /// Records a change and raises Updated only when the new list differs as a sorted set, so
        /// reordering or repeating the same tags does nothing.
        /// </summary>
        private void UpdateTags(IReadOnlyCollection<Tag> tags, INoteUpdateContext context)
        {
            var oldTags = _values;
            _values = tags.ToList();

            var newTags = _values;
            if (!AreTagsEqual(oldTags, newTags))
            {
                context.RecordChange();
                context.FireEventPostUpdate(Updated, this);
                _logger.LogInformation("Tags changed");
            }
        }

        public ICollection<NoteTag> ToDtoTags()
        {
            return _values.Select(ToDtoTag).ToList();
        }

        /// <summary>
        /// Restores both lists from storage without recording a change or raising Updated.
        /// </summary>
        public void PopulateFromSaved(SavedNote savedNote)
        {
            _values = GetTagsFromNoteDto(savedNote.Note);
            _lastKnownServerTags = savedNote.LastKnownServerTags?.Select(FromTagDto).ToList()
                                   ?? new List<Tag>();
        }

        public void UpdateFromServer(Core.GatewayClients.Generated.Notes.Note dto,
            INoteUpdateContext context)
        {
            _lastKnownServerTags = GetTagsFromNoteDto(dto);
            UpdateTags(GetTagsFromNoteDto(dto), context);
        }

        public void MergeFromServer(Core.GatewayClients.Generated.Notes.Note dto,
            INoteUpdateContext context)
        {
            // Local tags match the last server snapshot, so there are no local edits and the
            // server's tags can replace them.
            if (AreTagsEqual(_values, _lastKnownServerTags))
            {
                UpdateFromServer(dto, context);
                return;
            }

            var serverTags = GetTagsFromNoteDto(dto);
            // If the server still matches the snapshot, only local edits exist and nothing
            // changes.
            if (!AreTagsEqual(serverTags, _lastKnownServerTags))
            {
                _logger.LogInformation("Merging tags");
                // Server tags come first, followed by local tags not already present. For example,
                // snapshot {A}, local {A,B} and server {A,C} give A, C, B. The snapshot is left
                // unchanged here.
                UpdateTags(serverTags.Union(_values).ToList(), context);
            }
        }

        /// <summary>
        /// Only moves the snapshot to what was sent. The current values and the context are left
        /// alone.
        /// </summary>
        public void UpdateFromSuccessfulSend(Core.GatewayClients.Generated.Notes.Note note, INoteUpdateContext context)
        {
            _lastKnownServerTags = GetTagsFromNoteDto(note);
        }

        public List<NoteTag> ToSavedServerTags()
        {
            return _lastKnownServerTags?.Select(ToDtoTag).ToList();
        }

        /// <summary>
        /// Compares the lists as sorted sets, so duplicates and order are ignored.
        /// </summary>
        private bool AreTagsEqual(List<Tag> tags, List<Tag> otherTags)
        {

            ImmutableSortedSet<Tag> tagsSorted = tags.ToImmutableSortedSet();
            ImmutableSortedSet<Tag> otherTagsSorted = otherTags.ToImmutableSortedSet();

            return tagsSorted.SequenceEqual(otherTagsSorted);
        }

        private List<Tag> GetTagsFromNoteDto(Core.GatewayClients.Generated.Notes.Note dto)
        {
            var dtoTags = dto.Tags;
            return dtoTags?.Select(FromTagDto).ToList() ?? new List<Tag>();
        }

        private NoteTag ToDtoTag(Tag tag)
        {
            return new()
            {
                TagId = tag.TagId,
                TagCategoryId = tag.TagCategoryId,
            };
        }
        
        private Tag FromTagDto(NoteTag dto)
        {
            return new Tag
            {
                TagId = dto.TagId, 
                TagCategoryId = dto.TagCategoryId
            };
        }
    }
}
