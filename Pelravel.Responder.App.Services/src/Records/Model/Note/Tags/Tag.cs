/*
 * Identifies a tag by its id and its category id. Equality compares both strings, and hashing
 * combines both, so equal tags hash alike. Ordering sorts by id first and then by category id,
 * ignoring case under the invariant culture.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Tags;

public class Tag : IEquatable<Tag>,IComparable<Tag>
{
    public string? TagId { get; init;  }
    public string? TagCategoryId { get; init;  }

    public bool Equals(Tag? other)
    {
        return other != null &&
               TagId == other.TagId &&
               TagCategoryId == other.TagCategoryId;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as Tag);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(TagId, TagCategoryId);
    }

    public int CompareTo(Tag? other)
    {
        // The same instance compares as 0 without any string work, and a null tag sorts before any
        // instance.
        if (ReferenceEquals(this, other)) return 0;
        if (other == null) return 1;
        // string.Compare puts a null id before any non-null id, so null compared with "x" gives a
        // negative result.
        var tagIdComparison = string.Compare(
            TagId, other.TagId, StringComparison.InvariantCultureIgnoreCase);
        if (tagIdComparison != 0) return tagIdComparison;
        return string.Compare(
            TagCategoryId, other.TagCategoryId, StringComparison.InvariantCultureIgnoreCase);
    }
}
