/*
 * Defines the stored note record, its pending links, and a repository that keeps notes keyed by
 * ClientId. Next to the local Note it holds the last tags, body hash, attachment ids and
 * description known from the server. It also holds an ETag and send, delete and workspace states.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories;

public class SavedNote
{
    public SavedNote()
    {
        
    }

    /// <summary>
    /// DeleteStatus defaults to Valid, and the attachment ids and description default to null,
    /// so callers can omit them.
    /// </summary>
    public SavedNote(
        Note note,
        string clientId,
        SendStatus sendStatus,
        DateTimeOffset? expiryDate,
        string eTag,
        List<SavedNoteLink> pendingLinks,
        List<NoteTag> lastKnownServerTags,
        string lastKnownServerBodyHash, 
        WorkspaceState workspaceState,
        DeleteStatus deleteStatus = DeleteStatus.Valid,
        List<string>? lastKnownServerAttachmentIds = null,
        string? lastKnownServerDescription = null)
    {
        Note = note;
        SendStatus = sendStatus;
        ExpiryDate = expiryDate;
        ETag = eTag;
        PendingLinks = pendingLinks;
        DeleteStatus = deleteStatus;
        ClientId = clientId;
        LastKnownServerBodyHash = lastKnownServerBodyHash;
        LastKnownServerTags = lastKnownServerTags;
        LastKnownServerAttachmentIds = lastKnownServerAttachmentIds;
        LastKnownServerDescription = lastKnownServerDescription;
        WorkspaceState = workspaceState;
    }
    
    /// <summary>
    /// Nullable even though the main constructor takes a Note, because the parameterless
    /// constructor leaves it unset.
    /// </summary>
    public Note? Note { get; set; }

    /// <summary>
    /// Stored by name like the other enums, so renaming members affects existing records.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public SendStatus SendStatus { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public DeleteStatus DeleteStatus { get; set; }

    public DateTimeOffset? ExpiryDate { get; set; }

    public string? ETag { get; set; }

    public string ClientId { get; set; }

    /// <summary>
    /// The constructor keeps the caller's list instance, so later changes to that list show up in
    /// this record.
    /// </summary>
    public List<SavedNoteLink> PendingLinks { get; set; }

    public List<NoteTag> LastKnownServerTags { get; set; }

    public string? LastKnownServerBodyHash { get; set; }

    public List<string>? LastKnownServerAttachmentIds { get; set; }

    public string? LastKnownServerDescription { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public WorkspaceState WorkspaceState { get; set; }
}

public class SavedNoteLink
{
    public SavedNoteLink()
    {
        
    }

    /// <summary>
    /// Converts the link state through ToLinkType and delegates, so only the link type is persisted
    /// and the state itself is not kept.
    /// </summary>
    public SavedNoteLink(string caseNumber, string newFormClientId, NoteLinkState linkState, string id)
        : this(caseNumber, newFormClientId, linkState.ToLinkType(), id)
    {
    }

    public SavedNoteLink(string caseNumber, string newFormClientId, NoteLinkType linkType, string id)
    {
        CaseNumber = caseNumber;
        NewFormClientId = newFormClientId;
        LinkType = linkType;
        Id = id;
    }

    public string Id { get; set;  }

    public string CaseNumber { get; set; }

    [JsonConverter(typeof(StringEnumConverter))]
    public NoteLinkType LinkType { get; set; }
    
    public string? NewFormClientId { get; set; }
}

/// <summary>
/// Unlike the form repository, no upgrade steps are set up here. Items are keyed by ClientId.
/// </summary>
public class SavedNoteRepository : BaseCollectionRepositoryVersioned<SavedNote>, ISavedNoteRepository
{
    public SavedNoteRepository(IObjectDatabase database, ILogger<SavedNoteRepository> logger)
        : base(RepositoryScope.UserInAgency, database, logger, ItemType.SavedNote, "Records", "Notes", true)
    {
    }

    protected override string GetId(SavedNote value) => value.ClientId;
}
