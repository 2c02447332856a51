/*
 * Holds one highlighted span of a text response: its text, its line, its starting character index
 * and an optional level, all set at initialization.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResult
{
    public class HighlightViewModel : ViewModelBase
    {
        public string Text { get; init; }
        public int Line { get; init; }
        public int StartIndex { get; init; }
        public HighlightLevel? Level { get; init; }
    }
}
