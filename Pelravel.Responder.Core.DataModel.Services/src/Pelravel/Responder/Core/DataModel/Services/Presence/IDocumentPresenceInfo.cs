/*
 * Presence of users in one document; the user list may be null.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Presence;

public interface IDocumentPresenceInfo
{
    string DocumentId { get; }

    IReadOnlyList<IUserPresenceInfo>? PresenceUserInfo { get; }
}
