/*
 * Who is in a document and where: user identity and names, an optional section and subsection, and
 * a presence mode.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Presence;

public interface IUserPresenceInfo
{
    string UserId { get; }

    string LastName { get; }

    string FirstName { get; }

    string FullName { get; }

    string? SectionId { get; }

    string? SubSectionId { get; }

    PresenceMode Mode { get; }
}

/// <summary>
/// What a present user is doing in the document.
/// </summary>
public enum PresenceMode
{
    Editing,
    Redacting,
    Viewing,
    Unknown,
}
