/*
 * An immutable comment with its priority flag and the time it was entered, compared by all three
 * values.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public readonly struct CommentValue : IEquatable<CommentValue>
    {
        /// <summary>
        /// No check is made on comments, so null is stored as given.
        /// </summary>
        public CommentValue(string comments, bool isPriority, DateTimeOffset whenEntered)
        {
            Comments = comments;
            IsPriority = isPriority;
            WhenEntered = whenEntered;
        }

        /// <summary>
        /// Gets the raw comment string.
        /// </summary>
        public string Comments { get; }

        /// <summary>
        /// Gets a value indicating whether this comment is a priority comment.
        /// </summary>
        public bool IsPriority { get; }

        /// <summary>
        /// Gets the time that this note was entered.
        /// </summary>
        public DateTimeOffset WhenEntered { get; }

        /// <inheritdoc />
        public bool Equals(CommentValue other)
        {
            // DateTimeOffset equality compares UTC instants, so the same moment recorded with
            // different offsets counts as equal. Its hash agrees with this, so equal values still
            // hash alike.
            return Comments == other.Comments && IsPriority == other.IsPriority &&
                   WhenEntered.Equals(other.WhenEntered);
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return obj is CommentValue other && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(Comments, IsPriority, WhenEntered);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Returns only the text and drops the priority flag and time. For
            // default(CommentValue), Comments is null, so this returns null.
            return Comments;
        }
    }
}
