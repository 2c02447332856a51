/*
 * Holds where the current user is within a document: a presence mode, the document id, and
 * optional section and subsection ids. The constructor sets all four once and nothing changes them
 * afterward. Equality compares all four, so two snapshots taken at different times are equal only
 * when the user is in the same place in the same mode. default(CurrentUserPresenceInfo) skips the
 * constructor and leaves DocumentId null.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Presence;

/// <summary>
/// Stores information about the current user's presence in the server.
/// </summary>
/// <remarks>
/// This structure allows this information to be passed as a single argument
/// since C# does not allow for out parameters in a closure.
/// </remarks>
public struct CurrentUserPresenceInfo : IEquatable<CurrentUserPresenceInfo>
{
    /// <summary>
    /// sectionId and subSectionId default to null, so a caller that knows only the document passes
    /// just mode and documentId.
    /// </summary>
    public CurrentUserPresenceInfo(
        PresenceMode mode,
        string documentId,
        string? sectionId = null,
        string? subSectionId = null)
    {
        Mode = mode;
        DocumentId = documentId;
        SectionId = sectionId;
        SubSectionId = subSectionId;
    }

    /// <summary>
    /// The presence mode.
    /// </summary>
    public PresenceMode Mode { get; }

    /// <summary>
    /// Identifies the document the user is currently in.
    /// </summary>
    public string DocumentId { get; }

    /// <summary>
    /// Identifies the current section in the document.
    /// </summary>
    public string? SectionId { get; }

    /// <summary>
    /// Identifies the current subsection in the current section.
    /// </summary>
    public string? SubSectionId { get; }

    /// <inheritdoc />
    public bool Equals(CurrentUserPresenceInfo other)
    {
        // The strings compare by value, and null matches only null, so an instance with no section
        // differs from one whose section id is an empty string.
        return Mode == other.Mode
               && DocumentId == other.DocumentId
               && SectionId == other.SectionId
               && SubSectionId == other.SubSectionId;
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is CurrentUserPresenceInfo info && Equals(info);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash uses the same four fields as Equals, so equal instances always hash alike.
        return HashCode.Combine((int) Mode, DocumentId, SectionId, SubSectionId);
    }
}
