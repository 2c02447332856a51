/*
 * Renders ResponderTextBlock's display runs as inlines. Every case-insensitive occurrence of the
 * highlight text in the display text gets HighlightStyle, and the occurrence at
 * SelectedHighlightIndex gets SelectedHighlightStyle; each run is split at the occurrences it
 * overlaps and keeps its own style elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public partial class ResponderTextBlock
    {
        private void RenderDisplayRuns(string displayText, string highlightText, IReadOnlyList<ResponderRun> displayRuns)
        {
            var highlights = FindHighlights(displayText, highlightText).ToList();

            Inlines.Clear();
            foreach (var run in displayRuns)
            {
                var runHighlights = highlights.Where(x => run.Info.Intersects(x.Index, x.Length)).ToList();
                Inlines.AddRange(run.Split(runHighlights).Select(x => x.ConvertToRun()));
            }
        }

        private IEnumerable<TextHighlightDefinition> FindHighlights(string displayText, string highlightText)
        {
            if (string.IsNullOrEmpty(displayText) || string.IsNullOrEmpty(highlightText))
            {
                yield break;
            }

            var count = 0;
            for (var index = displayText.IndexOf(highlightText, StringComparison.OrdinalIgnoreCase);
                 index >= 0;
                 index = displayText.IndexOf(highlightText, index + highlightText.Length, StringComparison.OrdinalIgnoreCase))
            {
                var style = count++ == SelectedHighlightIndex ? SelectedHighlightStyle : HighlightStyle;
                yield return new TextHighlightDefinition(index, highlightText.Length, style);
            }
        }
    }
}
