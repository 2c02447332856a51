namespace Pelravel.Responder.Search.Services.Models;

public class LineHighlightPosition
{
    public int Index { get; set; }
    public int Character { get; set; }
}
