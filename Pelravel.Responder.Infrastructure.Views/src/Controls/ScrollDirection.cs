namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// An enum that represents the direction in which we need to scroll.
/// </summary>
public enum ScrollDirection
{
    /// <summary>
    /// Represents a scroll down.
    /// </summary>
    Down,

    /// <summary>
    /// Represents a scroll up.
    /// </summary>
    Up,
}
