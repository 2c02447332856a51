/*
 * Base WPF control for one item inside the text editor, which draws that item's selection
 * highlight and a blinking caret over its own content. Subclasses supply the item-specific
 * geometry, length and word or paragraph navigation. OnRender uses these to draw the selection and
 * the caret. The selection brushes and focus flag inherit from the editor. Left clicks are
 * forwarded to the enclosing TextEditor. ClearSelection and Cleanup reset the visual to a state in
 * which nothing is drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.Views.TextEditing.Models;

namespace Pelravel.Responder.Records.Views.TextEditing.Visuals
{
    /// <summary>
    /// Base visual for an item hosted in the text editor; draws the selection and the caret.
    /// </summary>
    public abstract class BaseItemVisual : Control
    {
        /// <summary>
        /// Invalid means nothing is selected in this item, and OnRender then skips both the
        /// selection and the caret.
        /// </summary>
        public static readonly DependencyProperty SelectionProperty = DependencyProperty.Register(
            "Selection", typeof(TextRange), typeof(BaseItemVisual),
            new FrameworkPropertyMetadata(TextRange.Invalid, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Offset within the item, where -1 means no caret is shown.
        /// </summary>
        public static readonly DependencyProperty CaretProperty = DependencyProperty.Register(
            "Caret", typeof(int), typeof(BaseItemVisual),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Shared with TextEditor and marked Inherits, so a brush set on the editor reaches every
        /// item visual. AffectsRender redraws the item when it changes.
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty = TextEditor.SelectionBrushProperty.AddOwner(
            typeof(BaseItemVisual),
            new FrameworkPropertyMetadata(Brushes.LightSkyBlue, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty SelectionBrushUnfocusedProperty = TextEditor.SelectionBrushUnfocusedProperty.AddOwner(
            typeof(BaseItemVisual),
            new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Inherited from the editor. It picks the focused or unfocused selection brush and decides
        /// whether the caret is drawn at all.
        /// </summary>
        public static readonly DependencyProperty HasKeyboardFocusProperty = TextEditor.HasKeyboardFocusProperty.AddOwner(
            typeof(BaseItemVisual),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

        public abstract int GetOffsetFromPosition(Point position);

        public abstract Geometry GetRelativeSelectionBounds(int start, int end);

        public abstract Rect GetRelativeCaretPosition(int offset);

        public abstract int Length { get; }

        public abstract bool TryFindNextWordOffset(int offset, out int resultOffset);

        public abstract bool TryFindNextParagraphOffset(int offset, out int resultOffset);

        public abstract bool TryFindPreviousWordOffset(int offset, out int resultOffset);

        public abstract bool TryFindPreviousParagraphOffset(int offset, out int resultOffset);

        public INoteItemViewModel DataItem => DataContext as INoteItemViewModel;

        public virtual Rect Bounds => UIHelper.GetBoundsRelativeToParent<TextEditor>(this);

        public TextRange Selection
        {
            get => (TextRange)GetValue(SelectionProperty);
            set => SetValue(SelectionProperty, value);
        }

        public int Caret
        {
            get => (int)GetValue(CaretProperty);
            set => SetValue(CaretProperty, value);
        }

        public Brush SelectionBrush
        {
            get => (Brush)GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        public Brush SelectionBrushUnfocused
        {
            get => (Brush)GetValue(SelectionBrushUnfocusedProperty);
            set => SetValue(SelectionBrushUnfocusedProperty, value);
        }

        public bool HasKeyboardFocus
        {
            get => (bool)GetValue(HasKeyboardFocusProperty);
            set => SetValue(HasKeyboardFocusProperty, value);
        }

        protected BaseItemVisual(INoteItemViewModel item)
        {
            DataContext = item;
            // Layout snapping is turned off so items can sit at fractional positions. The caret is
            // aligned separately through a guideline set in OnRender.
            SnapsToDevicePixels = false;
            UseLayoutRounding = false;
            TextEditorPanel.SetNoteType(this, item.Type);
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (!Selection.IsValid)
                return;

            if (Selection.Length > 0)
            {
                // Selection is drawn before the caret so the caret stays on top. An empty geometry
                // draws nothing.
                Geometry selectionGeometry = GetRelativeSelectionBounds(Selection.StartOffset, Selection.EndOffset);
                if (!selectionGeometry.IsEmpty())
                {
                    Brush brush = HasKeyboardFocus ? SelectionBrush : SelectionBrushUnfocused;
                    dc.DrawGeometry(brush, null, selectionGeometry);
                }
            }

            if (Caret >= 0 && HasKeyboardFocus)
            {
                Rect caretRect = GetRelativeCaretPosition(Caret);
                // Subclass caret widths are overridden so the caret is always one device pixel
                // wide.
                caretRect.Width = CalculateCaretWidth();

                // Guidelines on the caret edges snap it to device pixels, since
                // SnapsToDevicePixels is off for this control.
                var guidelines = new GuidelineSet();
                guidelines.GuidelinesX.Add(caretRect.Left);
                guidelines.GuidelinesX.Add(caretRect.Right);
                guidelines.GuidelinesY.Add(caretRect.Top);
                guidelines.GuidelinesY.Add(caretRect.Bottom);
                dc.PushGuidelineSet(guidelines);

                RectAnimationBase animation = CreateCaretAnimation(caretRect);
                // The caret uses the Foreground brush. A new animation clock is created on each
                // render, so every redraw starts the blink cycle again.
                dc.DrawRectangle(Foreground, null, caretRect, animation.CreateClock());
                dc.Pop();
            }
        }

        protected double CalculateCaretWidth()
        {
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            // Gives one physical pixel in device-independent units. At 150% scaling PixelsPerDip
            // is 1.5, so the width is about 0.667.
            return 1d / pixelsPerDip;
        }

        private static RectAnimationBase CreateCaretAnimation(Rect pos)
        {
            TimeSpan duration = TimeSpan.FromMilliseconds(520d);
            TimeSpan hideTime = TimeSpan.FromMilliseconds(260d);

            // AutoReverse plays the 520 ms timeline forward and then backward. The caret is
            // therefore visible from 0 to 260 ms, hidden for 520 ms while the timeline passes 260,
            // 520 and back to 260, then visible for 520 ms, and so on.
            var animation = new RectAnimationUsingKeyFrames
            {
                Duration = duration,
                AutoReverse = true,
                RepeatBehavior = RepeatBehavior.Forever
            };

            RectKeyFrame visibleFrame = new DiscreteRectKeyFrame(pos, KeyTime.FromTimeSpan(TimeSpan.Zero));
            Rect hiddenRect = pos;
            // The caret hides by collapsing to zero size at the same position instead of changing
            // opacity.
            hiddenRect.Width = 0d;
            hiddenRect.Height = 0d;
            RectKeyFrame hiddenFrame = new DiscreteRectKeyFrame(hiddenRect, KeyTime.FromTimeSpan(hideTime));

            animation.KeyFrames.Add(visibleFrame);
            animation.KeyFrames.Add(hiddenFrame);
            return animation;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Lets the editor handle the click. Nothing happens when no TextEditor ancestor
            // exists.
            UIHelper.FindVisualParent<TextEditor>(this, null)?.OnItemMouseDown(this, e);
        }

        public bool IntersectsOnHorizontalAxis(Point position)
        {
            Rect bounds = Bounds;
            // Tests only the Y coordinate against the item's bounds, inclusive at both edges, and
            // ignores X.
            return position.Y >= bounds.Top && position.Y <= bounds.Bottom;
        }

        public int GetOffsetFromEditorPosition(Point position)
        {
            Rect bounds = Bounds;
            double distanceToLeft = Math.Abs(bounds.Left - position.X);
            double distanceToRight = Math.Abs(bounds.Right - position.X);
            // Maps a point to the nearer end of the item. With bounds from 10 to 110, X = 50 gives
            // distances 40 and 60 and returns 0. An exact tie returns Length.
            return distanceToLeft < distanceToRight ? 0 : Length;
        }

        public virtual void Cleanup()
        {
            ClearSelection();
            // The selection is reset before the bindings are removed, so a binding cannot put the
            // old values back.
            BindingOperations.ClearAllBindings(this);
        }

        public void ClearSelection()
        {
            Caret = -1;
            Selection = TextRange.Invalid;
        }
    }

    public abstract class BaseItemVisual<T> : BaseItemVisual where T : class, INoteItemViewModel
    {
        /// <summary>
        /// Null if the DataContext is replaced by something other than a T.
        /// </summary>
        public T Item => DataContext as T;

        protected BaseItemVisual(T item) : base(item)
        {
        }
    }
}
