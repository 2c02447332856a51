/*
 * Holds one highlighted fragment: its text, line, start index and optional level, which the line
 * view turns into styling.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResult;

public class HighlightViewModel : BaseViewModel
{
    public string Text { get; init; } = null!;
    public int Line { get; init; }
    public int StartIndex { get; init; }
    public HighlightLevel? Level { get; init; }
}
