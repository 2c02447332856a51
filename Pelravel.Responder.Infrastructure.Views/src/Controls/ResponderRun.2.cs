/*
 * A non-visual element holding a piece of text, an optional highlight style and a ResponderRunInfo
 * giving its position. Split cuts the text into smaller runs around a list of highlight
 * definitions, styling highlighted pieces with DisplayStyle.Replace of the highlight's style and
 * plain pieces with the run's own style. ConvertToRun turns a piece into a WPF Run with bold
 * weight and brush resource references applied, and changes to the text or style raise
 * StateChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

[ContentProperty("DisplayText")]
public class ResponderRun : FrameworkElement
{
    public static readonly DependencyProperty DisplayTextProperty =
        DependencyProperty.Register(nameof(DisplayText), typeof(string), typeof(ResponderRun), new PropertyMetadata(null, OnDisplayTextChanged));

    public static readonly DependencyProperty DisplayStyleProperty =
        DependencyProperty.Register(nameof(DisplayStyle), typeof(TextHighlightStyle?), typeof(ResponderRun), new PropertyMetadata(null, OnTextDisplayStyleChanged));

    /// <summary>
    /// Has no change callback, so setting Info does not raise StateChanged.
    /// </summary>
    public static readonly DependencyProperty InfoProperty =
        DependencyProperty.Register(nameof(Info), typeof(ResponderRunInfo), typeof(ResponderRun), new PropertyMetadata(default));

    public event EventHandler StateChanged;
    
    public string DisplayText
    {
        get => (string)GetValue(DisplayTextProperty);
        set => SetValue(DisplayTextProperty, value);
    }

    public TextHighlightStyle? DisplayStyle
    {
        get => (TextHighlightStyle?)GetValue(DisplayStyleProperty);
        set => SetValue(DisplayStyleProperty, value);
    }

    public ResponderRunInfo Info
    {
        get => (ResponderRunInfo)GetValue(InfoProperty);
        set => SetValue(InfoProperty, value);
    }

    /// <summary>
    /// An empty list returns this run unchanged. The gap after each highlight is the next
    /// highlight's start minus this one's end, so highlights are expected in ascending,
    /// non-overlapping order. Example: a run of length 10 with relative starts 2 and 7 and coerced
    /// lengths 3 and 2 yields pieces starting at 0 (length 2), 2, 5 (length 7 - 5 = 2), 7 and 9.
    /// </summary>
    public IEnumerable<ResponderRun> Split(IReadOnlyList<TextHighlightDefinition> highlights)
    {
        if (highlights.Count == 0)
        {
            yield return this;
            yield break;
        }

        var firstHighlight = highlights[0];

        var runInfo = Info;
        var relativeIndex = runInfo.RelativeIndex(firstHighlight.Index);
        // Plain text before the first highlight becomes its own piece only when there is some.
        if (relativeIndex > 0)
        {
            yield return CreateSplitResponderRun(new ResponderRunInfo(0, relativeIndex), DisplayStyle);
        }

        for (int i = 0; i < highlights.Count; i++)
        {
            var highlight = highlights[i];
            runInfo = Info;
            var highlightStart = runInfo.RelativeIndex(highlight.Index);
            runInfo = Info;
            // The highlight's length is coerced against its start so the piece stays within this
            // run's text before Substring cuts it.
            var highlightLength = runInfo.CoerceLength(highlightStart, Info.RelativeLength(highlight.Index, highlight.Length));
            var highlightEndIndex = highlightStart + highlightLength;
            yield return CreateSplitResponderRun(new ResponderRunInfo(highlightStart, highlightLength), DisplayStyle.Replace(highlight.Style));

            // A piece ending exactly at the run's end leaves no trailing text, so no plain piece
            // follows it.
            if (highlightEndIndex < Info.Length)
            {
                runInfo = Info;
                // The last highlight takes the rest of the run; earlier ones take the text up to
                // the next highlight's start.
                var subsequentTextLength = i < highlights.Count - 1 ? runInfo.RelativeIndex(highlights[i + 1].Index) - highlightEndIndex : runInfo.CoerceLength(highlightEndIndex, Info.Length);
                yield return CreateSplitResponderRun(new ResponderRunInfo(highlightEndIndex, subsequentTextLength), DisplayStyle);
            }
        }
    }

    /// <summary>
    /// The new run's Info holds positions relative to this run's text, which is what Substring
    /// uses.
    /// </summary>
    private ResponderRun CreateSplitResponderRun(ResponderRunInfo info, TextHighlightStyle? style)
    {
        return new ResponderRun
        {
            DisplayText = DisplayText.Substring(info.Index, info.Length),
            Info = info,
            DisplayStyle = style
        };
    }

    public Run ConvertToRun()
    {
        var run = new Run(DisplayText);
        ApplyStyleToRun(run, DisplayStyle);
        return run;
    }

    /// <summary>
    /// A null style leaves the run untouched. Bold is only ever switched on, and blank token
    /// strings are skipped.
    /// </summary>
    public static void ApplyStyleToRun(Run run, TextHighlightStyle? style)
    {
        if (!style.HasValue)
        {
            return;
        }

        if (style.Value.IsBold)
        {
            run.FontWeight = FontWeights.Bold;
        }

        if (!string.IsNullOrWhiteSpace(style.Value.ForegroundToken))
        {
            // Tokens are used as resource keys through a resource reference, so the brush follows
            // later changes to that resource.
            run.SetResourceReference(TextElement.ForegroundProperty, style.Value.ForegroundToken);
        }

        if (!string.IsNullOrWhiteSpace(style.Value.BackgroundToken))
        {
            run.SetResourceReference(TextElement.BackgroundProperty, style.Value.BackgroundToken);
        }
    }

    private static void OnDisplayTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ResponderRun responderRun)
        {
            responderRun.OnStateChanged();
        }
    }

    private static void OnTextDisplayStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ResponderRun responderRun)
        {
            responderRun.OnStateChanged();
        }
    }

    /// <summary>
    /// Raised for text and style changes alike, with empty arguments.
    /// </summary>
    private void OnStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
