/*
 * Event arguments that carry an identifier's previous and new values when it changes.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Events;

public class IdUpdateEventArgs : EventArgs
{
    public IdUpdateEventArgs(string oldId, string newId)
    {
        OldId = oldId;
        NewId = newId;
    }

    public string OldId { get; }
    public string NewId { get; }
}
