/*
 * Holds a mutable index and character that mark one highlight position.
 */
namespace Pelravel.Responder.App.Services.Search.Models;

public class LineHighlightPosition
{
    public int Index { get; set; }
    public int Character { get; set; }
}
