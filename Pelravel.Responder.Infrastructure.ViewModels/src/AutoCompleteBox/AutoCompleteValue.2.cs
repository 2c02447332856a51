/*
 * Immutable pair of an optional item and its display text. Equality is by value: two entries match
 * when the items are equal through the null-safe object.Equals and the texts are equal through
 * ordinal ==. ToString yields the text.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;

public struct AutoCompleteValue : IEquatable<AutoCompleteValue>
{
    /// <summary>
    /// Chains to an empty text, but default(AutoCompleteValue) skips this constructor and leaves
    /// Text null.
    /// </summary>
    public AutoCompleteValue() : this(string.Empty)
    {
        
    }

    public AutoCompleteValue(string text) : this(null, text)
    {
        
    }

    public AutoCompleteValue(object item, string text)
    {
        Item = item;
        Text = text;
    }

    public object Item { get; }
    public string Text { get; }

    public override bool Equals(object obj)
    {
        if (obj is AutoCompleteValue value)
        {
            return Equals(value);
        }
        return false;
    }

    public bool Equals(AutoCompleteValue other)
    {
        return Equals(Item, other.Item) &&
               Text == other.Text;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Item, Text);
    }

    public override string ToString()
    {
        return Text;
    }
}
