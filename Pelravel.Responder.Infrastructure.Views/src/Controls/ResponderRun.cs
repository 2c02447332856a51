/*
 * Holds a piece of text with an optional highlight style and can cut itself into smaller pieces
 * around highlight ranges before becoming a WPF Run. Changes to DisplayText or DisplayStyle raise
 * StateChanged, so an owning collection can recompute Info, the run's position within the whole
 * text. Split reads Info to map absolute highlight positions into this run's text. ConvertToRun
 * applies the final style.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

[ContentProperty(nameof(DisplayText))]
public class ResponderRun : FrameworkElement
{
    public static readonly DependencyProperty DisplayTextProperty =
        DependencyProperty.Register(nameof(DisplayText), typeof(string), typeof(ResponderRun),
            new PropertyMetadata(null, OnDisplayTextChanged));

    public static readonly DependencyProperty DisplayStyleProperty =
        DependencyProperty.Register(nameof(DisplayStyle), typeof(TextHighlightStyle?), typeof(ResponderRun),
            new PropertyMetadata(null, OnTextDisplayStyleChanged));

    /// <summary>
    /// Info has no change callback, so assigning it never raises StateChanged and an owner can set
    /// it while handling StateChanged without looping.
    /// </summary>
    public static readonly DependencyProperty InfoProperty =
        DependencyProperty.Register(nameof(Info), typeof(ResponderRunInfo), typeof(ResponderRun));
    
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

    public event EventHandler StateChanged;
    
    /// <summary>
    /// Lazily yields pieces covering this run's text: an unhighlighted lead-in, then each highlight
    /// followed by the gap to the next highlight or to the run's end. Highlights are expected in
    /// ascending Index order without overlap. Each piece's Info is relative to this run's text, not
    /// absolute. With no highlights, the run itself is returned.
    /// </summary>
    public IEnumerable<ResponderRun> Split(IReadOnlyList<TextHighlightDefinition> highlights)
    {
        if (highlights.Count == 0)
        {
            yield return this;
            yield break;
        }

        var firstHighlight = highlights[0];

        // Example: with Info (10, 20) and one highlight at absolute 15 with length 4, startIndex
        // is 5, so a lead-in of (0, 5) comes first.
        var startIndex = Info.RelativeIndex(firstHighlight.Index);
        if (startIndex > 0)
            yield return CreateSplitResponderRun(new ResponderRunInfo(0, startIndex),
                DisplayStyle);

        for (var i = 0; i < highlights.Count; i++)
        {
            var highlight = highlights[i];
            var relativeIndex = Info.RelativeIndex(highlight.Index);
            // RelativeLength drops any part of the highlight before this run, and CoerceLength
            // cuts any part past its end; the example gives (5, 4).
            var relativeLength = Info.CoerceLength(relativeIndex, Info.RelativeLength(highlight.Index, highlight.Length));
            var highlightEndIndex = relativeIndex + relativeLength;

            yield return CreateSplitResponderRun(new ResponderRunInfo(relativeIndex, relativeLength),
                DisplayStyle.Replace(highlight.Style));

            if (highlightEndIndex < Info.Length)
            {
                // The gap to the next highlight's start or, after the last highlight, the rest of
                // the run. In the example, 9 < 20 gives a tail of (9, 11).
                var gapLength = i < highlights.Count - 1
                    ? Info.RelativeIndex(highlights[i + 1].Index) - highlightEndIndex
                    : Info.CoerceLength(highlightEndIndex, Info.Length);
                yield return CreateSplitResponderRun(new ResponderRunInfo(highlightEndIndex, gapLength),
                    DisplayStyle);
            }
        }
    }

    private ResponderRun CreateSplitResponderRun(ResponderRunInfo info, TextHighlightStyle? style) =>
        new ResponderRun
        {
            DisplayText = DisplayText.Substring(info.Index, info.Length),
            Info = info,
            DisplayStyle = style
        };

    public Run ConvertToRun()
    {
        var run = new Run(DisplayText);
        ApplyStyleToRun(run, DisplayStyle);
        return run;
    }
    
    /// <summary>
    /// A null style leaves the run unchanged. Colour tokens are applied as resource keys through
    /// SetResourceReference, so the brush follows later changes to that resource; blank tokens are
    /// skipped.
    /// </summary>
    public static void ApplyStyleToRun(Run run, TextHighlightStyle? style)
    {
        if (style is { } val)
        {
            if (val.IsBold)
                run.FontWeight = FontWeights.Bold;
            if (!string.IsNullOrWhiteSpace(val.ForegroundToken))
                run.SetResourceReference(TextElement.ForegroundProperty, val.ForegroundToken);
            if (!string.IsNullOrWhiteSpace(val.BackgroundToken))
                run.SetResourceReference(TextElement.BackgroundProperty, val.BackgroundToken);
        }
    }

    private static void OnDisplayTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ResponderRun run)
            run.OnStateChanged();
    }
    private static void OnTextDisplayStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is ResponderRun run)
            run.OnStateChanged();
    }

    private void OnStateChanged() => StateChanged?.Invoke(this, EventArgs.Empty);
}
