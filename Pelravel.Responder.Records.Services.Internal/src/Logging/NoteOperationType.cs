namespace Pelravel.Responder.Records.Services.Internal.Logging;

/// <summary>
/// The operations to perform on a Note
/// </summary>
public enum NoteOperationType
{
    AddItem,
    RemoveItem
}
