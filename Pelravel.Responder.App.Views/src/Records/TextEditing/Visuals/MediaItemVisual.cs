/*
 * Draws a single media item, such as a photo, as one unit inside the note text, with a length of
 * exactly one offset. Offset 0 is before the item and offset 1 is after it. Clicks, caret position
 * and selection are resolved from the item's display size: any selection covers the whole item,
 * and the caret sits on its left or right edge. Word and paragraph navigation share one helper,
 * which steps across the item in the requested direction or reports that the item's edge is
 * already reached.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

[ContentProperty(nameof(Content))]
public class MediaItemVisual : BaseItemVisual<IEvidenceNoteItemViewModel> {
    /// <summary>
    /// Content is bound to the view model itself, so whatever template is applied receives the
    /// evidence item.
    /// </summary>
    public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
        nameof(Content), typeof(object), typeof(MediaItemVisual), new PropertyMetadata(null));

    public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register(
        nameof(ContentTemplate), typeof(DataTemplate), typeof(MediaItemVisual), new PropertyMetadata(null));

    public object Content {
        get => GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public DataTemplate ContentTemplate {
        get => (DataTemplate)GetValue(ContentTemplateProperty);
        set => SetValue(ContentTemplateProperty, value);
    }

    public override int Length => 1;

    public MediaItemVisual(IEvidenceNoteItemViewModel item) : base(item) {
        // With no Path, the binding hands over the source object as a whole rather than one of its
        // properties.
        Binding binding = new Binding() {
            Source = item,
            Mode = BindingMode.OneWay,
        };
        SetBinding(ContentProperty, binding);
    }

    public override Geometry GetRelativeSelectionBounds(int start, int end) {
        // start and end are ignored: a media item can't be partly selected, so any selection
        // highlights the full displayed size.
        return new RectangleGeometry(new Rect(new Point(0, 0), GetDisplaySize()));
    }

    public override Rect GetRelativeCaretPosition(int offset) {
        var size = GetDisplaySize();
        // Offset 0 puts the caret on the left edge, and any positive offset puts it on the right
        // edge. The base OnRender then replaces the width of 1 with one device pixel.
        return new Rect(offset > 0 ? size.Width : 0, 0, 1, size.Height);
    }

    public override int GetOffsetFromPosition(Point position) {
        // A click on the right half of the image lands after it (offset 1), and a click on the
        // left half lands before it (offset 0).
        var horizontalCenter = GetDisplaySize().Width / 2;
        return position.X > horizontalCenter ? 1 : 0;
    }

    private Size GetDisplaySize() {
        //When animated gifs are loaded, their image control DesiredSize
        //is 0,0. If hit detection fails, the first 1 pixel wide/tall image
        //shown on the screen would be the evidence if the user clicked
        //anywhere near it. This 'fixes' that. Animated gifs are photos (image/ content types).
        if (Item.BaseEvidenceItem.EvidenceItem.EvidenceType == EvidenceType.Photo) {
            // ActualWidth minus one, clamped at zero, is used for photos in place of
            // DesiredSize, so a tiny control can't yield a negative width.
            var size = ActualWidth - 1;
            return new Size(Math.Max(0, size), Math.Max(0, ActualHeight));
        }
        return base.DesiredSize;
    }

    /// <summary>
    /// A media item has no inner paragraphs, so paragraph steps behave the same as word steps.
    /// </summary>
    public override bool TryFindNextParagraphOffset(int offset, out int resultOffset) {
        return TryFindNextWordOffset(offset, out resultOffset);
    }

    public override bool TryFindNextWordOffset(int offset, out int resultOffset) {
        return TryFindNextWordOffset(offset, false, out resultOffset);
    }

    public override bool TryFindPreviousParagraphOffset(int offset, out int resultOffset) {
        return TryFindPreviousWordOffset(offset, out resultOffset);
    }

    public override bool TryFindPreviousWordOffset(int offset, out int resultOffset) {
        return TryFindNextWordOffset(offset, true, out resultOffset);
    }

    /// <summary>
    /// Given an offset, find a word offset at that offset. Since images have lengths of 1, spaces
    /// around images are considered word boundaries. If there are no word boundaries (i.e., images are the
    /// first or last items), then the offset returned is just the argument offset. This function always returns
    /// an offset, and the result offset of the word boundary in which the argument offset is.
    /// </summary>
    /// <param name="offset">The offset in this item</param>
    /// <param name="reverse">True to search backwards from the offset</param>
    /// <param name="resultOffset">The offset occurring at a word boundary. For images, this is either 0 or 1 always.</param>
    /// <returns></returns>
    private bool TryFindNextWordOffset(int offset, bool reverse, out int resultOffset) {
        // Returns false with the offset unchanged when the offset is outside 0..1 or the search
        // would move past this item's edge. Example: offset 1 going forward gives false and 1, and
        // offset 0 going backward gives false and 0.
        if (offset > 1 || offset < 0 || (offset == 0 && reverse) || (offset == Length && !reverse)) {
            resultOffset = offset;
            return false;
        }
        //Pressing down arrow on offset 1 and pressing forward arrow...
        if (offset == 0 || !reverse) {
            resultOffset = Length;
            return true;
        }
        //At offset 1 pressing backward arrow...
        resultOffset = 0;
        return true;
    }
}
