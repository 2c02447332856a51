/*
 * Editor item for a media note that counts as one position, with offset 0 before it and offset 1
 * after it. Word and paragraph moves both jump across the whole item, or fail at the edge they
 * point toward. Selection highlights the full display area whatever range is asked for. Hit
 * testing picks the offset by the horizontal half of the item. Document evidence is measured from
 * the actual size minus one pixel of width, and other media uses the desired size.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.Views.TextEditing.Visuals
{
    /// <summary>
    /// Editor visual for a media item; it occupies a single offset position.
    /// </summary>
    [ContentProperty("Content")]
    public class MediaItemVisual : BaseItemVisual<IMediaNoteItemViewModel>
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            "Content", typeof(object), typeof(MediaItemVisual), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register(
            "ContentTemplate", typeof(DataTemplate), typeof(MediaItemVisual), new PropertyMetadata(null));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public override int Length => 1;

        public MediaItemVisual(IMediaNoteItemViewModel item) : base(item)
        {
            // The Content is bound to the view model itself, so a content template can render it.
            SetBinding(ContentProperty, new Binding { Source = item, Mode = BindingMode.OneWay });
        }

        public override bool TryFindNextParagraphOffset(int offset, out int resultOffset)
        {
            return TryFindNextWordOffset(offset, out resultOffset);
        }

        public override bool TryFindNextWordOffset(int offset, out int resultOffset)
        {
            return TryFindNextWordOffset(offset, false, out resultOffset);
        }

        public override bool TryFindPreviousParagraphOffset(int offset, out int resultOffset)
        {
            return TryFindPreviousWordOffset(offset, out resultOffset);
        }

        public override bool TryFindPreviousWordOffset(int offset, out int resultOffset)
        {
            return TryFindNextWordOffset(offset, true, out resultOffset);
        }

        private bool TryFindNextWordOffset(int offset, bool reverse, out int resultOffset)
        {
            // Only offsets 0 and 1 are valid. Moving backward from 0 or forward from Length fails
            // and leaves the offset unchanged.
            if (offset > 1 || offset < 0 || (offset == 0 && reverse) || (offset == Length && !reverse))
            {
                resultOffset = offset;
                return false;
            }

            // After the guard, offset 0 can only mean a forward move. From 0 forward the result is
            // 1, and from 1 backward it is 0.
            if (offset == 0 || !reverse)
            {
                resultOffset = Length;
                return true;
            }

            resultOffset = 0;
            return true;
        }

        public override Geometry GetRelativeSelectionBounds(int start, int end)
        {
            // The start and end arguments are ignored, because any selection inside a
            // single-position item covers the whole item.
            return new RectangleGeometry(new Rect(new Point(0d, 0d), GetDisplaySize()));
        }

        public override Rect GetRelativeCaretPosition(int offset)
        {
            Size size = GetDisplaySize();
            // The caret is at the left edge for offset 0 and at the right edge for any larger
            // offset. The base OnRender replaces its width of 1.
            return new Rect(offset > 0 ? size.Width : 0d, 0d, 1d, size.Height);
        }

        public override int GetOffsetFromPosition(Point position)
        {
            double middle = GetDisplaySize().Width / 2d;
            // Points in the right half map to offset 1. A point exactly on the middle maps to 0.
            return position.X > middle ? 1 : 0;
        }

        private Size GetDisplaySize()
        {
            if (Item.EvidenceItem.EvidenceType != EvidenceType.Document)
            {
                return DesiredSize;
            }

            // Clamped at zero so a visual that has not been laid out, or is narrower than one
            // pixel, gets no negative size.
            return new Size(Math.Max(0d, ActualWidth - 1d), Math.Max(0d, ActualHeight));
        }
    }
}
