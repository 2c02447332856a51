/*
 * Adjusts TextBlock layout through attached properties. DesiredLineHeight is inherited down the
 * tree; on each TextBlock it sets LineHeight and shifts the text with a TranslateTransform so it
 * sits centred, and it reapplies whenever the block becomes visible. MaxLines turns a line count
 * into MaxHeight using that line height, both when it changes and on each Loaded. RemoveEmptyRuns,
 * acted on at Loaded, deletes single-space runs unless PreserveSpace is set on the Run.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class TextBlockExtensions
{
    /// <summary>
    /// Its callback also hooks Loaded and recomputes MaxHeight, so setting it alone resets
    /// MaxHeight to infinity when MaxLines is 0.
    /// </summary>
    public static readonly DependencyProperty RemoveEmptyRunsProperty =
        DependencyProperty.RegisterAttached("RemoveEmptyRuns", typeof(bool), typeof(TextBlockExtensions), new FrameworkPropertyMetadata(false, OnRemoveEmptyRunsChanged));

    public static void SetRemoveEmptyRuns(DependencyObject element, bool value)
    {
        element.SetValue(RemoveEmptyRunsProperty, value);
    }

    public static bool GetRemoveEmptyRuns(DependencyObject element)
    {
        return (bool)element.GetValue(RemoveEmptyRunsProperty);
    }

    /// <summary>
    /// No callback; the value is read from each Run only while ManageWhitespace filters.
    /// </summary>
    public static readonly DependencyProperty PreserveSpaceProperty =
        DependencyProperty.RegisterAttached("PreserveSpace", typeof(bool), typeof(TextBlockExtensions), new PropertyMetadata(false));

    public static void SetPreserveSpace(DependencyObject element, bool value)
    {
        element.SetValue(PreserveSpaceProperty, value);
    }

    public static bool GetPreserveSpace(DependencyObject element)
    {
        return (bool)element.GetValue(PreserveSpaceProperty);
    }

    /// <summary>
    /// Zero or negative removes the limit and a positive count caps MaxHeight. Either way, setting
    /// it overwrites any MaxHeight the TextBlock already had.
    /// </summary>
    public static readonly DependencyProperty MaxLinesProperty =
        DependencyProperty.RegisterAttached("MaxLines", typeof(int), typeof(TextBlockExtensions), new FrameworkPropertyMetadata(0, OnMaxLinesChanged));

    public static void SetMaxLines(UIElement element, int value)
    {
        element.SetValue(MaxLinesProperty, value);
    }

    public static int GetMaxLines(UIElement element)
    {
        return (int)element.GetValue(MaxLinesProperty);
    }

    /// <summary>
    /// Inherits, so a value set on a container fires the callback on every TextBlock below it. Null
    /// means the font's own line height.
    /// </summary>
    public static readonly DependencyProperty DesiredLineHeightProperty =
       DependencyProperty.RegisterAttached("DesiredLineHeight", typeof(double?), typeof(TextBlockExtensions), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnDesiredLineHeightChanged));

    public static void SetDesiredLineHeight(UIElement element, double? value)
    {
        element.SetValue(DesiredLineHeightProperty, value);
    }

    public static double? GetDesiredLineHeight(UIElement element)
    {
        return (double?)element.GetValue(DesiredLineHeightProperty);
    }

    private static void OnMaxLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            SubscribeToOnLoaded(tb);
            CalculateMaxHeight(tb);
        }
    }

    private static void OnRemoveEmptyRunsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            SubscribeToOnLoaded(tb);
            CalculateMaxHeight(tb);
        }
    }

    /// <summary>
    /// When the <see cref="TextBlock"/> has been loaded, it is safe for modification.
    /// </summary>
    private static void SubscribeToOnLoaded(TextBlock tb)
    {
        tb.Loaded -= TbOnLoaded;
        // Removing before adding keeps a single subscription when both properties, or repeated
        // changes, call this. The handler is never removed, so its work repeats on every Loaded.
        tb.Loaded += TbOnLoaded;
    }

    private static void TbOnLoaded(object sender, RoutedEventArgs e)
    {
        var tb = sender as TextBlock;
        CalculateMaxHeight(tb);
        ManageWhitespace(tb);
    }

    private static void CalculateMaxHeight(TextBlock tb)
    {
        int maxLines = GetMaxLines(tb);

        if (maxLines > 0)
        {
            double lineHeight = CalculateLineHeight(tb);
            // Example: FontSize 14 and LineSpacing 1.2 give a standard line of ceiling(16.8) = 17,
            // so MaxLines 3 gives 51; with DesiredLineHeight 20 it gives 60.
            tb.MaxHeight = lineHeight * maxLines;
        }
        else
        {
            tb.MaxHeight = double.PositiveInfinity;
        }
    }

    private static double CalculateLineHeight(TextBlock textBlock)
    {
        // Text hosted in a Hyperlink keeps the standard height, matching ApplyDesiredLineHeight,
        // which skips such blocks.
        if (textBlock.IsHyperlinkText())
            return textBlock.CalculateStandardLineHeight();

        double? desiredLineHeight = GetDesiredLineHeight(textBlock);
        return desiredLineHeight == null ? textBlock.CalculateStandardLineHeight() : desiredLineHeight.GetValueOrDefault();
    }

    /// <summary>
    /// Removes the runs that hold a single space, unless they are marked to preserve it.
    /// </summary>
    /// <param name="tb">The <see cref="TextBlock"/> to manage the white space.</param>
    private static void ManageWhitespace(TextBlock tb)
    {
        if (GetRemoveEmptyRuns(tb))
        {
            // Only runs whose text is exactly one space match. ToList copies the matches first
            // because removing from Inlines while enumerating it would throw.
            tb.Inlines
                .Where(a => a is Run us && us.Text == " " && (GetPreserveSpace(a) == false))
                .ToList()
                .ForEach(s => { tb.Inlines.Remove(s); });
        }
    }

    private static void OnDesiredLineHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            // One visibility handler per TextBlock, whatever the number of changes. Hidden blocks
            // depend on it to receive the value later.
            tb.IsVisibleChanged -= OnIsVisibleChanged;
            tb.IsVisibleChanged += OnIsVisibleChanged;
            ApplyDesiredLineHeight(tb, (double?)e.NewValue);
        }
    }

    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is TextBlock tb)
        {
            ApplyDesiredLineHeight(tb, GetDesiredLineHeight(tb));
        }
    }

    /// <summary>
    /// Applies the desired line height to a visible text block that is not a hyperlink's text,
    /// and shifts the text vertically so it sits centred within that line height.
    /// </summary>
    /// <param name="tb">The textblock to apply the values to</param>
    /// <param name="desiredLineHeight">The height for the line height.</param>
    private static void ApplyDesiredLineHeight(TextBlock tb, double? desiredLineHeight)
    {
        // Hidden blocks are skipped here and picked up by OnIsVisibleChanged once shown.
        if (tb.IsVisible && !tb.IsHyperlinkText())
        {
            if (desiredLineHeight != null)
            {
                // Example: FontSize 14, LineSpacing 1.2 and a desired 20 give (20 - 16.8) / 2 =
                // 1.6, shifting the text down. A desired 14 gives -1.4, shifting it up.
                double offsetHeight = GetLineHeightOffset(tb.FontSize, tb.FontFamily.LineSpacing, (double)desiredLineHeight);

                tb.LineHeight = (double)desiredLineHeight;
                tb.RenderTransform = new TranslateTransform(0, offsetHeight);
            }
            else
            {
                // NaN returns LineHeight to automatic, and clearing the transform removes the
                // earlier shift.
                tb.LineHeight = double.NaN;
                tb.ClearValue(UIElement.RenderTransformProperty);
            }

            // MaxHeight depends on the line height, so any non-zero MaxLines, negative included,
            // recomputes it.
            if (GetMaxLines(tb) != 0)
            {
                CalculateMaxHeight(tb);
            }
        }
    }

    private static double CalculateStandardLineHeight(this TextBlock textBlock)
    {
        // Rounded up, so 16.8 becomes 17, while the centring offset uses the unrounded product.
        return Math.Ceiling(textBlock.FontSize * textBlock.FontFamily.LineSpacing);
    }

    private static bool IsHyperlinkText(this TextBlock textBlock)
    {
        return textBlock.Parent is InlineUIContainer { Parent: Hyperlink };
    }

    /// <summary>
    /// Calculates the vertical offset that centres the text within the desired line height.
    /// </summary>
    /// <param name="fontSize">The font size of the text</param>
    /// <param name="lineSpacing">The <see cref="FontFamily.LineSpacing"/> of the text</param>
    /// <param name="desiredLineHeight">The height for the line height.</param>
    /// <returns>The top offset.</returns>
    private static double GetLineHeightOffset(double fontSize, double lineSpacing, double desiredLineHeight)
    {
        return (desiredLineHeight - (fontSize * lineSpacing)) / 2;
    }
}
