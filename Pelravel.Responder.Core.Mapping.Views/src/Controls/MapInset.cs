namespace Pelravel.Responder.Core.Mapping.Views.Controls;

/// <summary>
/// The inset side.
/// </summary>
public enum InsetSide
{
    Left,
    Right
}

/// <summary>
/// The vertical position for the inset.
/// </summary>
public enum VerticalPosition
{
    Top,
    Bottom
}
