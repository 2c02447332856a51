namespace Pelravel.Responder.Core.DataModel.Services.Form.Events;

/// <summary>
///     Event args used by delegates that provide notification of changes and updates to `Id` values.
/// </summary>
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
