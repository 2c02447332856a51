/*
 * Extension methods that chain note and item properties onto a log scope. Each returns the scope,
 * so calls can be strung together. The add and remove helpers set the note, the operation type,
 * and the item type with an optional id.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Records.Logging;

public static class ILogScopeExtensions
{
   public static ILogScope AddNoteItem(this ILogScope scope, INoteInternal note, ItemType itemType, string id = null)
   {
      return scope.Note(note).NoteOperation(NoteOperationType.AddItem).Item(itemType, id);
   }

   public static ILogScope RemoveNoteItem(this ILogScope scope, INoteInternal note, ItemType itemType, string id = null)
   {
      return scope.Note(note).NoteOperation(NoteOperationType.RemoveItem).Item(itemType, id);
   }

   public static ILogScope RemoveNoteItem(this ILogScope scope, INoteInternal note, INoteItem noteItem)
   {
      // Text items are logged without an id. Media items carry their Id, read by casting to
      // IMediaNoteItem. Any other item type throws ArgumentOutOfRangeException.
      return noteItem.Type switch
      {
         NoteItemType.Text => scope.RemoveNoteItem(note, ItemType.TextNoteItem),
         NoteItemType.Media => scope.RemoveNoteItem(note, ItemType.MediaNoteItem, ((IMediaNoteItem)noteItem).Id),
         _ => throw new ArgumentOutOfRangeException(nameof(noteItem.Type), noteItem.Type, null)
      };
   }

   /// <summary>
   /// Stored under the property name "noteOperation".
   /// </summary>
   public static ILogScope NoteOperation(this ILogScope scope, NoteOperationType operationType)
   {
      return scope.AddProperty("noteOperation", operationType);
   }

   public static ILogScope PhotoNoteItem(this ILogScope scope, string id)
   {
      return scope.Item(ItemType.PhotoNoteItem, id);
   }

   public static ILogScope MediaNoteItem(this ILogScope scope, string id)
   {
      return scope.Item(ItemType.MediaNoteItem, id);
   }

   /// <summary>
   /// Text items take only an item type and no id.
   /// </summary>
   public static ILogScope TextNoteItem(this ILogScope scope)
   {
      return scope.ItemType(ItemType.TextNoteItem);
   }

   public static ILogScope IncidentRecordReferenceId(this ILogScope scope, string id)
   {
      return scope.AddProperty("irReferenceId", id);
   }

   public static ILogScope CaseNumber(this ILogScope scope, string caseNumber)
   {
      return scope.AddProperty("caseNumber", caseNumber);
   }

   public static ILogScope IncidentRecordClientId(this ILogScope scope, string clientId)
   {
      return scope.AddProperty("irClientId", clientId);
   }
}
