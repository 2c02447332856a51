/*
 * Pairs an item with the text shown for it. Equality compares both, and ToString returns the text.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.AutoCompleteBox;

public readonly struct AutoCompleteValue(object item, string text) : IEquatable<AutoCompleteValue>
{
    /// <summary>
    /// new AutoCompleteValue() gives empty text and a null item. default(AutoCompleteValue) skips
    /// this constructor and leaves Text null.
    /// </summary>
    public AutoCompleteValue() : this(string.Empty)
    {
    }

    public AutoCompleteValue(string text) : this(null, text)
    {
    }

    public object Item { get; } = item;
    public string Text { get; } = text;

    public override bool Equals(object obj)
    {
        return obj is AutoCompleteValue other && Equals(other);
    }

    public bool Equals(AutoCompleteValue other)
    {
        return Equals(Item, other.Item) && Text == other.Text;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Item, Text);
    }

    public override string ToString() => Text;
}
