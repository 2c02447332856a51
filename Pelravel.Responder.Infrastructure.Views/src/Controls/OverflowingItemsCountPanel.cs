/*
 * Panel that lays out its children left to right in rows, capped by MaxRows and MaxVisible, and
 * draws a "+N" label after the last placed item for everything not shown. MeasureOverride and
 * ArrangeOverride walk the children with the same wrapping rule. Both first reserve the width of a
 * "+k" label at the right edge, where k is the number of children that may be shown.
 * ArrangeOverride puts the first child that does not fit on the final row, and every child after
 * it, into a zero-size rect. It then stores the label position and hidden count in
 * OverflowRenderInfo, whose change triggers OnRender to draw the label in the panel's inherited
 * font.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class OverflowingItemsCountPanel : Panel
{
    #region Font Properties
    /// <summary>
    /// The font properties reuse TextElement's definitions with Inherits, so the label picks up
    /// font and foreground set on an ancestor. The defaults given here, such as Bold weight, apply
    /// only when nothing is inherited.
    /// </summary>
    public static readonly DependencyProperty FontFamilyProperty =
        TextElement.FontFamilyProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                SystemFonts.MessageFontFamily,
                FrameworkPropertyMetadataOptions.Inherits));

    public FontFamily? FontFamily
    {
        get { return (FontFamily?)GetValue(FontFamilyProperty); }
        set { SetValue(FontFamilyProperty, value); }
    }

    public static readonly DependencyProperty FontStyleProperty =
        TextElement.FontStyleProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                FontStyles.Normal,
                FrameworkPropertyMetadataOptions.Inherits));

    public FontStyle FontStyle
    {
        get => (FontStyle)GetValue(FontStyleProperty);
        set => SetValue(FontStyleProperty, value);
    }

    public static readonly DependencyProperty FontWeightProperty =
        TextElement.FontWeightProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                FontWeights.Bold,
                FrameworkPropertyMetadataOptions.Inherits));

    public FontWeight FontWeight
    {
        get => (FontWeight)GetValue(FontWeightProperty);
        set => SetValue(FontWeightProperty, value);
    }

    public static readonly DependencyProperty FontStretchProperty =
        TextElement.FontStretchProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                FontStretches.Normal,
                FrameworkPropertyMetadataOptions.Inherits));

    public FontStretch FontStretch
    {
        get => (FontStretch)GetValue(FontStretchProperty);
        set => SetValue(FontStretchProperty, value);
    }

    public static readonly DependencyProperty FontSizeProperty =
        TextElement.FontSizeProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                SystemFonts.MessageFontSize,
                FrameworkPropertyMetadataOptions.Inherits));

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public static readonly DependencyProperty ForegroundProperty =
        TextElement.ForegroundProperty.AddOwner(typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                SystemColors.ControlTextBrush,
                FrameworkPropertyMetadataOptions.Inherits));

    public Brush? Foreground
    {
        get => (Brush?)GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }
    #endregion

    /// <summary>
    /// Size of the whole item set, which may exceed Children.Count. ArrangeOverride counts
    /// max(TotalCount, Children.Count) as the total, so a value below the child count has no
    /// effect.
    /// </summary>
    public static readonly DependencyProperty TotalCountProperty =
        DependencyProperty.Register(
            nameof(TotalCount),
            typeof(int),
            typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

    public int TotalCount
    {
        get => (int)GetValue(TotalCountProperty);
        set => SetValue(TotalCountProperty, value);
    }

    /// <summary>
    /// Cap on how many children can be laid out; the rest are hidden and counted in the label. A
    /// value of 0 or less hides every child.
    /// </summary>
    public static readonly DependencyProperty MaxVisibleProperty =
        DependencyProperty.Register(
            nameof(MaxVisible),
            typeof(int),
            typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                1000, // some max max number making the value expensive to reach
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

    public int MaxVisible
    {
        get => (int)GetValue(MaxVisibleProperty);
        set => SetValue(MaxVisibleProperty, value);
    }

    /// <summary>
    /// Number of rows the wrapping may use; once the last row is full, the remaining children are
    /// hidden instead of starting another row. Values below 1 still give one row, because the row
    /// counter starts at 1.
    /// </summary>
    public static readonly DependencyProperty MaxRowsProperty =
        DependencyProperty.Register(
            nameof(MaxRows),
            typeof(int),
            typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                1,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

    public int MaxRows
    {
        get => (int)GetValue(MaxRowsProperty);
        set => SetValue(MaxRowsProperty, value);
    }

    /// <summary>
    /// Vertical gap between rows, added both to the measured height and to each wrapped row's top
    /// in ArrangeOverride.
    /// </summary>
    public static readonly DependencyProperty RowMarginProperty =
        DependencyProperty.Register(
            nameof(RowMargin),
            typeof(double),
            typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                6d,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

    public double RowMargin
    {
        get => (double)GetValue(RowMarginProperty);
        set => SetValue(RowMarginProperty, value);
    }

    /// <summary>
    /// ArrangeOverride overwrites this on every arrange pass, so a value set from outside lasts
    /// only until the next pass. It affects rendering only, not layout.
    /// </summary>
    public static readonly DependencyProperty OverflowRenderInfoProperty =
        DependencyProperty.Register(
            nameof(OverflowRenderInfo),
            typeof(OverflowRenderInfo),
            typeof(OverflowingItemsCountPanel),
            new FrameworkPropertyMetadata(
                OverflowRenderInfo.Default,
                FrameworkPropertyMetadataOptions.AffectsRender));

    public OverflowRenderInfo OverflowRenderInfo
    {
        get => (OverflowRenderInfo)GetValue(OverflowRenderInfoProperty);
        set => SetValue(OverflowRenderInfoProperty, value);
    }
    
    /// <summary>
    /// With an infinite or NaN width nothing can wrap, so the base measure is used and this method
    /// measures no children.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
        if (HasValidSize(constraint))
        {
            int totalItemsToMeasure = DetermineMaxItems();

            double availableWidth = DetermineAvailableWidth(constraint, totalItemsToMeasure);

            // Every row is taken to be as tall as the first child measured without limits. Each
            // shown child is then measured within that height and the reserved width.
            double rowHeight = MeasureRowHeight();

            Size measureSize =
                new(availableWidth, rowHeight);

            double usedHeight = 0;
            double usedWidth = 0;
            int rowCount = 1;

            for (int index = 0; index < Children.Count; index++)
            {
                UIElement child = Children[index];

                if (index < totalItemsToMeasure)
                {
                    child.Measure(measureSize);

                    // The wrap rule, mirrored in ArrangeOverride: while rows remain, an item that
                    // would cross the reserved width starts a new row, whose width so far is the
                    // item's own width.
                    if ((usedWidth + child.DesiredSize.Width) > availableWidth)
                    {
                        if (rowCount < MaxRows)
                        {
                            usedHeight += (rowHeight + RowMargin);
                            usedWidth = child.DesiredSize.Width;

                            rowCount++;
                        }
                        else
                        {
                            // With no rows left, the width keeps growing on the last row and no
                            // height is added; ArrangeOverride hides this item and all later ones.
                            usedWidth += child.DesiredSize.Width;
                        }
                    }
                    else
                    {
                        usedWidth += child.DesiredSize.Width;
                    }
                }
                else
                {
                    // Children past the MaxVisible cap are not measured in this pass; the
                    // DesiredSize they already have is added to the running width.
                    usedWidth += child.DesiredSize.Width;
                }
            }

            // Width is always the full constraint width. For example, rowHeight 20, RowMargin 6
            // and three rows give a height of 2 × (20 + 6) + 20 = 72.
            return new Size(constraint.Width, usedHeight + rowHeight);
        }

        return base.MeasureOverride(constraint);
    }

    /// <summary>
    /// Repeats the measure walk using the DesiredSize values from the last measure, and decides
    /// which children are visible.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        if (HasValidSize(finalSize))
        {
            int totalItemsToMeasure = DetermineMaxItems();

            double availableWidth = DetermineAvailableWidth(finalSize, totalItemsToMeasure);
            // Top of the current row; after the loop it is the top of the last row, where the
            // label is placed.
            double yPos = 0;

            double usedWidth = 0;
            int rowCount = 1;
            int visibleItemCount = 0;

            bool overflowReached = false;
            // A default Rect is zero-sized at the origin, so children arranged into it take no
            // space.
            Rect hiddenRect = default;

            for (int index = 0; index < Children.Count; index++)
            {
                UIElement child = Children[index];

                if (index < totalItemsToMeasure && overflowReached == false)
                {
                    if ((usedWidth + child.DesiredSize.Width) > availableWidth)
                    {
                        if (rowCount < MaxRows)
                        {
                            // The new row's top moves down by this child's own height plus
                            // RowMargin, not by the measured row height.
                            yPos += (child.DesiredSize.Height + RowMargin);
                            child.Arrange(new Rect(0, yPos, child.DesiredSize.Width, child.DesiredSize.Height));

                            usedWidth = child.DesiredSize.Width;

                            rowCount++;
                            visibleItemCount++;
                        }
                        else
                        {
                            child.Arrange(hiddenRect); // equivalent of putting it out of the visual
                            overflowReached = true;
                        }
                    }
                    else
                    {
                        // Items on the same row sit right after the previous one; usedWidth ends
                        // as the x where the label goes.
                        child.Arrange(new Rect(usedWidth, yPos, child.DesiredSize.Width, child.DesiredSize.Height));
                        usedWidth += child.DesiredSize.Width;

                        visibleItemCount++;
                    }
                }
                else
                {
                    child.Arrange(hiddenRect); // equivalent of putting it out of the visual
                    overflowReached = true;
                }
            }

            // Example: TotalCount 12, 8 children and 5 placed give max(12, 8) − 5 = 7, drawn as
            // "+7".
            int realTotalItems = Math.Max(TotalCount, Children.Count);
            OverflowRenderInfo = new OverflowRenderInfo(usedWidth, yPos, realTotalItems - visibleItemCount);
        }
        else
        {
            // No children are arranged in this branch, and the default count of 0 suppresses the
            // label.
            OverflowRenderInfo = OverflowRenderInfo.Default;
        }

        return finalSize;
    }

    /// <summary>
    /// Centres the label vertically in the band from YPos to the bottom of the panel. For example,
    /// ActualHeight 72, YPos 52 and text height 16 give 52 + 10 − 8 = 54.
    /// </summary>
    protected override void OnRender(DrawingContext dc)
    {
        base.OnRender(dc);

        int number = OverflowRenderInfo.InvisibleItemCount;

        if (number > 0)
        {
            FormattedText text = CreateFormattedTextDisplay(number);
            double heightDiff = (ActualHeight - OverflowRenderInfo.YPos) / 2d;
            double yPos = OverflowRenderInfo.YPos + heightDiff - text.Height / 2;

            dc.DrawText(text, new Point(OverflowRenderInfo.XPos, yPos));
        }
    }

    /// <summary>
    /// Clamps MaxVisible into 0..Children.Count; for example, 5 children and MaxVisible 1000 give
    /// 5.
    /// </summary>
    private int DetermineMaxItems()
    {
        return Math.Max(0, Math.Min(Children.Count, MaxVisible));
    }

    /// <summary>
    /// Reserves the width of "+k", where k is the number of children that may be shown, not the
    /// hidden count. A constraint narrower than that text gives 0.
    /// </summary>
    private double DetermineAvailableWidth(Size constraintSize, int maxChildren)
    {
        FormattedText formattedText = CreateFormattedTextDisplay(maxChildren);
        return Math.Max(0d, constraintSize.Width - formattedText.Width);
    }

    /// <summary>
    /// Public, and as a side effect measures the first child with infinite space; returns 0 when
    /// there are no children.
    /// </summary>
    public double MeasureRowHeight()
    {
        if (Children.Count > 0)
        {
            UIElement element = Children[0];
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            return element.DesiredSize.Height;
        }

        return 0d;
    }

    /// <summary>
    /// Only the width is checked because wrapping needs a finite width; an infinite height, as
    /// inside a vertical ScrollViewer, is accepted.
    /// </summary>
    private bool HasValidSize(Size constraint)
    {
        return (!double.IsNaN(constraint.Width) && double.IsInfinity(constraint.Width) == false);
    }
    
    private FormattedText CreateFormattedTextDisplay(int count)
    {
        // Using pixelsPerDip from this visual's DPI keeps text metrics correct on high-DPI
        // monitors.
        double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
        return CreateFormattedTextDisplay(count, dpi);
    }

    private FormattedText CreateFormattedTextDisplay(int count, double pixelsPerDip)
    {
        // Built from the panel's font properties, so the reserved width and the drawn label use
        // the same font metrics.
        Typeface typeface = new(FontFamily, FontStyle, FontWeight, FontStretch);

        return new FormattedText(
            $"+{count}",
            System.Globalization.CultureInfo.CurrentUICulture,
            FlowDirection,
            typeface,
            FontSize,
            Foreground,
            pixelsPerDip);
        }
}
