/*
 * Holds a note's tags and merges tag changes made on the device with those made on the server.
 * Besides the current tags it keeps the tag set last known to be on the server, which is the
 * common base for a three-way merge. Saved state restores both lists, and a server fetch either
 * overwrites or merges. A successful send moves the base forward. Changes go through the note's
 * update context, so Updated fires after the edit completes.
 */
using System.Collections.Immutable;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model.Note.Tags;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Microsoft.Extensions.Logging;
using GatewayNoteTag = Pelravel.Responder.Core.GatewayClients.Generated.Notes.NoteTag;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Tags;

public class NoteTags : INoteTags
{
    private readonly INoteInternal _parent;
    private readonly ILogger<NoteTags> _logger;
    private List<Tag> _values;
    private List<Tag> _lastKnownServerTags;

    public event EventHandler? Updated;

    public NoteTags(INoteInternal parent, ILoggerFactory loggerFactory)
    {
        _parent = parent;
        _logger = loggerFactory.CreateLogger<NoteTags>();
        _values = [];
        _lastKnownServerTags = [];
    }
    
    public IReadOnlyCollection<Tag> Values =>_values;

    public void UpdateTags(IReadOnlyCollection<Tag> tags)
    {
        _parent.EditHighPriority(c =>
        {
            UpdateTags(tags, c);
        });
    }

    private void UpdateTags(IReadOnlyCollection<Tag> tags, INoteUpdateContext context)
    {
        // Converting to a sorted set drops duplicates and fixes the order, so tags stored here are
        // sorted and unique.
        var tagSet = tags.ToImmutableSortedSet();
        if (!AreTagsEqual(_values, tagSet))
        {
            _values = tagSet.ToList();
            
            // Nothing is recorded and no event is queued when the tags match as sets, so reordered
            // or duplicated input is not a change.
            context.RecordChange();
            context.FireEventPostUpdate(Updated, this);
            _logger.LogInformation("Tags changed");
        }
    }

    public ICollection<GatewayNoteTag> ToDtoTags()
    {
        return _values.Select(ToDtoTag).ToList();
    }

    public void PopulateFromSaved(SavedNote savedNote)
    {
        _values = GetTagsFromNoteDto(savedNote.Note);
        _lastKnownServerTags = savedNote.LastKnownServerTags?
                                   .Select(FromTagDto)
                                   .ToList()
                               ?? [];
    }
    
    public void UpdateFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context)
    {
        // Unlike MergeFromServer, this discards local tag edits and takes the server list as both
        // base and current.
        _lastKnownServerTags = GetTagsFromNoteDto(dto);
        UpdateTags(GetTagsFromNoteDto(dto), context);
    }
    
    public void MergeFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context)
    {
        var remote = GetTagsFromNoteDto(dto);

        // If the server list has not changed since the base, local edits are kept as they are.
        if (AreTagsEqual(remote, _lastKnownServerTags)) return;

        // Example: base {A,B}, local {A,C}, server {A,B,D}; the union {A,B,C,D} minus locally
        // removed B gives {A,C,D}.
        var merged = ThreeWayMerge(_lastKnownServerTags, _values, remote);

        _logger.LogInformation(
            "Merging tags: base={Base}, local={Local}, server={Server}, merged={Merged}",
            TagIds(_lastKnownServerTags), TagIds(_values), TagIds(remote), TagIds(merged));

        UpdateTags(merged, context);
        // Set only after the merge, so the merge still used the old base; the server list becomes
        // the base for the next merge.
        _lastKnownServerTags = remote;
    }

    private static List<Tag> ThreeWayMerge(List<Tag> baseTags, List<Tag> localTags, List<Tag> serverTags)
    {
        var baseSet = new HashSet<Tag>(baseTags);
        var localSet = new HashSet<Tag>(localTags);
        var serverSet = new HashSet<Tag>(serverTags);

        var locallyRemoved = baseSet.Except(localSet);
        var serverRemoved = baseSet.Except(serverSet);

        // A tag added on either side is kept once, and a base tag removed on either side is
        // dropped even if the other side still has it.
        return localSet
            .Union(serverSet)
            .Except(locallyRemoved)
            .Except(serverRemoved)
            .OrderBy(t => t)
            .ToList();
    }

    public void UpdateFromSuccessfulSend(Core.GatewayClients.Generated.Notes.Note note, INoteUpdateContext context)
    {
        _lastKnownServerTags = GetTagsFromNoteDto(note);
    }

    public List<GatewayNoteTag>? ToSavedServerTags() =>
        _lastKnownServerTags?.Select(ToDtoTag).ToList();

    private static bool AreTagsEqual(IEnumerable<Tag> tags, IEnumerable<Tag> otherTags)
    {
        return tags.ToImmutableSortedSet()
            .SequenceEqual(otherTags.ToImmutableSortedSet());
    }

    private List<Tag> GetTagsFromNoteDto(Core.GatewayClients.Generated.Notes.Note dto)
    {
        return dto.Tags?.Select(FromTagDto).ToList() ?? [];
    }
    
    private GatewayNoteTag ToDtoTag(Tag tag)
    {
        return new GatewayNoteTag
        {
            TagId = tag.TagId,
            TagCategoryId = tag.TagCategoryId
        };
    }

    private Tag FromTagDto(GatewayNoteTag dto)
    {
        return new Tag
        {
            TagId = dto.TagId,
            TagCategoryId = dto.TagCategoryId
        };
    }

    private static string TagIds(IEnumerable<Tag> tags) => string.Join(", ", tags.Select(t => t.TagId));
}
