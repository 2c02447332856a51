using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Records.Services.Internal.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope Note(this ILogScope scope, INoteInternal note)
        => scope.AddProperty("noteServerId", note.ServerId)
            .AddProperty("noteClientId", note.ClientId);

    public static ILogScope AddNoteItem(this ILogScope scope, INoteInternal note, ItemType itemType, string? id = null)
        => scope.Note(note)
            .NoteOperation(NoteOperationType.AddItem)
            .Item(itemType, id);

    public static ILogScope RemoveNoteItem(this ILogScope scope, INoteInternal note, ItemType itemType, string? id = null)
        => scope.Note(note)
            .NoteOperation(NoteOperationType.RemoveItem)
            .Item(itemType, id);

    public static ILogScope RemoveNoteItem(this ILogScope scope, INoteInternal note, INoteItem noteItem)
        => noteItem.Type switch
        {
            NoteItemType.Text => scope.RemoveNoteItem(note, ItemType.TextNoteItem),
            NoteItemType.Media => scope.RemoveNoteItem(note, ItemType.MediaNoteItem, ((IMediaNoteItem)noteItem).Id),
            _ => throw new ArgumentOutOfRangeException(nameof(noteItem.Type), noteItem.Type, null)
        };

    /// <summary>
    /// Save the type of operation performed as part of the scope
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="operationType"></param>
    /// <returns></returns>
    public static ILogScope NoteOperation(this ILogScope scope, NoteOperationType operationType)
        => scope.AddProperty("noteOperation", operationType);

    /// <summary>
    /// Save the photo_id, within the provided scope
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ILogScope PhotoNoteItem(this ILogScope scope, string id)
        => scope.Item(ItemType.PhotoNoteItem, id);

    /// <summary>
    /// Save the generic media photo_id, within the provided scope
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ILogScope MediaNoteItem(this ILogScope scope, string id)
        => scope.Item(ItemType.MediaNoteItem, id);

    /// <summary>
    /// Save that the note item is text, within the provided scope
    /// </summary>
    /// <param name="scope"></param>
    /// <returns></returns>
    public static ILogScope TextNoteItem(this ILogScope scope)
        => scope.ItemType(ItemType.TextNoteItem);

    /// <summary>
    /// Save the incident record's reference id
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ILogScope IncidentRecordReferenceId(this ILogScope scope, string? id)
        => scope.AddProperty("irReferenceId", id);

    /// <summary>
    /// Save the incident record's case number
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="caseNumber"></param>
    /// <returns></returns>
    public static ILogScope CaseNumber(this ILogScope scope, string? caseNumber)
        => scope.AddProperty("caseNumber", caseNumber);

    /// <summary>
    /// Save the incident record's client id
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="clientId"></param>
    /// <returns></returns>
    public static ILogScope IncidentRecordClientId(this ILogScope scope, string clientId)
        => scope.AddProperty("irClientId", clientId);
}
