/*
 * Controls TextBlock line height and line count, and strips single-space runs. DesiredLineHeight
 * is inherited down the tree; it sets LineHeight and shifts the text so it sits centred in the
 * taller or shorter line, reapplying whenever the block becomes visible. MaxLines turns a line
 * count into MaxHeight using that line height, both when it changes and again on Loaded.
 * RemoveEmptyRuns and PreserveSpace act on Loaded.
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
    #region RemoveEmptyRuns

    /// <summary>
    /// Read only in the Loaded handler, so runs are removed when the TextBlock loads, not at the
    /// moment this is set.
    /// </summary>
    public static readonly DependencyProperty RemoveEmptyRunsProperty =
        DependencyProperty.RegisterAttached("RemoveEmptyRuns", typeof(bool), 
            typeof(TextBlockExtensions), new FrameworkPropertyMetadata(false, OnRemoveEmptyRunsChanged));

    public static void SetRemoveEmptyRuns(DependencyObject element, bool value)
    {
        element.SetValue(RemoveEmptyRunsProperty, value);
    }

    public static bool GetRemoveEmptyRuns(DependencyObject element)
    {
        return (bool)element.GetValue(RemoveEmptyRunsProperty);
    }

    /// <summary>
    /// Also recomputes MaxHeight, which becomes infinity when MaxLines is 0.
    /// </summary>
    private static void OnRemoveEmptyRunsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            SubscribeToOnLoaded(tb);
            CalculateMaxHeight(tb);
        }
    }
    
    #endregion
    
    #region PreserveSpace
    
    /// <summary>
    /// Set on an individual Run to keep it even when RemoveEmptyRuns is on. It has no callback and
    /// is read only while filtering.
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
    
    #endregion

    #region MaxLines

    /// <summary>
    /// Zero or negative means no limit; a positive count caps MaxHeight at that many lines.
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
    #endregion
    
    #region DesiredLineHeight

    /// <summary>
    /// Inherits, so a value set on a container reaches every TextBlock inside it and fires the
    /// callback on each one. Null means the font's natural line height.
    /// </summary>
    public static readonly DependencyProperty DesiredLineHeightProperty =
        DependencyProperty.RegisterAttached(
            "DesiredLineHeight", typeof(double?), 
            typeof(TextBlockExtensions), new FrameworkPropertyMetadata(null,
                                                                       FrameworkPropertyMetadataOptions.Inherits,
                                                                       OnDesiredLineHeightChanged));

    public static void SetDesiredLineHeight(UIElement element, double? value)
    {
        element.SetValue(DesiredLineHeightProperty, value);
    }

    public static double? GetDesiredLineHeight(UIElement element)
    {
        return (double?)element.GetValue(DesiredLineHeightProperty);
    }
    #endregion
    
    #region Private members

    private static void OnMaxLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            SubscribeToOnLoaded(tb);
            CalculateMaxHeight(tb);
        }
    }
    
    private static void SubscribeToOnLoaded(TextBlock tb)
    {
        // Removing first keeps a single subscription even when several properties or repeated
        // changes call this.
        tb.Loaded -= TbOnLoaded;
        tb.Loaded += TbOnLoaded;
    }

    private static void TbOnLoaded(object sender, RoutedEventArgs e)
    {
        var textBlock = (TextBlock)sender;
        CalculateMaxHeight(textBlock);
        ManageWhitespace(textBlock);
    }
    
    /// <summary>
    /// Example: FontSize 14 with LineSpacing 1.2 gives a standard line of ceiling(16.8) = 17, so
    /// MaxLines 3 gives MaxHeight 51. With DesiredLineHeight 20 it gives 60.
    /// </summary>
    private static void CalculateMaxHeight(TextBlock tb)
    {
        var maxLines = GetMaxLines(tb);
        
        if (maxLines > 0)
        {
            var lineHeight = CalculateLineHeight(tb);
            tb.MaxHeight = lineHeight * maxLines;
        }
        else
        {
            tb.MaxHeight = double.PositiveInfinity;
        }
    }

    private static double CalculateLineHeight(TextBlock textBlock)
    {
        // Text hosted in a Hyperlink's InlineUIContainer always uses the standard height, matching
        // ApplyDesiredLineHeight, which leaves such text alone.
        if (textBlock.IsHyperlinkText())
            return textBlock.CalculateStandardLineHeight();

        var desiredLineHeight = GetDesiredLineHeight(textBlock);
        return desiredLineHeight ?? textBlock.CalculateStandardLineHeight();
    }

    private static void ManageWhitespace(TextBlock tb)
    {
        if (!GetRemoveEmptyRuns(tb))
            return;
        
        // Matches runs whose text is exactly one space; runs with several spaces or other text
        // stay. ToList copies the matches first, because removing from Inlines while enumerating
        // it would throw.
        tb.Inlines
          .Where(a => a is Run { Text: " " } && !GetPreserveSpace(a))
          .ToList()
          .ForEach(s => tb.Inlines.Remove(s));
    }

    private static void OnDesiredLineHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBlock tb)
        {
            // Unhooking before hooking keeps one handler per TextBlock however often the value
            // changes.
            tb.IsVisibleChanged -= OnIsVisibleChanged;
            tb.IsVisibleChanged += OnIsVisibleChanged;
            
            ApplyDesiredLineHeight(tb, (double?)e.NewValue);
        }
    }
    
    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is TextBlock tb)
            ApplyDesiredLineHeight(tb, GetDesiredLineHeight(tb));
    }
    
    private static void ApplyDesiredLineHeight(TextBlock tb, double? desiredLineHeight)
    {
        // Hidden blocks are skipped; OnIsVisibleChanged reapplies the value when they become
        // visible.
        if (!tb.IsVisible || tb.IsHyperlinkText())
            return;
        
        if (desiredLineHeight.HasValue)
        {
            var fontSize = tb.FontSize;
            var lineSpacing = tb.FontFamily.LineSpacing;
            // Example: FontSize 14, LineSpacing 1.2 and a desired height of 20 give (20 - 16.8) /
            // 2 = 1.6, moving the text 1.6 down to centre it. A desired height below 16.8 gives a
            // negative shift, moving it up.
            var lineHeightOffset = GetLineHeightOffset(fontSize, lineSpacing, desiredLineHeight.Value);
            
            tb.LineHeight = desiredLineHeight.Value;
            tb.RenderTransform = new TranslateTransform(0.0, lineHeightOffset);
        }
        else
        {
            // NaN returns LineHeight to automatic.
            tb.LineHeight = double.NaN;
            tb.ClearValue(UIElement.RenderTransformProperty);
        }
        
        // MaxHeight depends on the line height, so it is recomputed whenever a line limit is set.
        if (GetMaxLines(tb) != 0)
            CalculateMaxHeight(tb);
    }
    
    /// <summary>
    /// Rounds up, so the standard line used in the MaxLines calculation is a whole number of units.
    /// </summary>
    private static double CalculateStandardLineHeight(this TextBlock textBlock) => Math.Ceiling(textBlock.FontSize * textBlock.FontFamily.LineSpacing);
    
    private static bool IsHyperlinkText(this TextBlock textBlock) =>
        textBlock.Parent is InlineUIContainer { Parent: Hyperlink };
    
    private static double GetLineHeightOffset(double fontSize, double lineSpacing, double desiredLineHeight) =>
        (desiredLineHeight - fontSize * lineSpacing) / 2.0;
    #endregion
}
