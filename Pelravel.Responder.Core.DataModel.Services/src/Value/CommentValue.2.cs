/*
 * Holds one comment entry with its priority flag and entry time, with value equality over all
 * three.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value;

public readonly struct CommentValue : IEquatable<CommentValue>
{
    public CommentValue(string comments, bool isPriority, DateTimeOffset whenEntered)
    {
        Comments = comments;
        IsPriority = isPriority;
        WhenEntered = whenEntered;
    }

    public string Comments { get; }

    public bool IsPriority { get; }
    
    public DateTimeOffset WhenEntered { get; }

    public bool Equals(CommentValue other)
    {
        // DateTimeOffset equality compares the instant, so the same moment at different offsets
        // counts as equal.
        return Comments == other.Comments && IsPriority == other.IsPriority && WhenEntered.Equals(other.WhenEntered);
    }

    public override bool Equals(object obj)
    {
        return obj is CommentValue comment && Equals(comment);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Comments, IsPriority, WhenEntered);
    }

    public override string ToString()
    {
        // Only the text is shown; priority and time are left out.
        return Comments;
    }
}
