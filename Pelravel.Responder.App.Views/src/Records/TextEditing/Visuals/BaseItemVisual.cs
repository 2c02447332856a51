/*
 * Base control for one item drawn inside the note editor, such as a run of text or a media item.
 * It takes the item's selection range and caret offset as dependency properties and repaints when
 * they change. The selection brushes and the keyboard-focus flag are inherited from the enclosing
 * TextEditor. OnRender draws the selection highlight and a blinking caret one device pixel wide.
 * Subclasses turn offsets into geometry, hit-test points, and find word and paragraph boundaries,
 * which the editor uses for navigation. Mouse presses are passed up to the enclosing TextEditor.
 */
using JetBrains.Annotations;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.App.Views.Records.TextEditing.Visuals;

public abstract class BaseItemVisual : Control {
    /// <summary>
    /// TextRange.Invalid is the "nothing selected" value. AffectsRender makes each change call
    /// OnRender again.
    /// </summary>
    public static readonly DependencyProperty SelectionProperty = DependencyProperty.Register(
        nameof(Selection), typeof(TextRange), typeof(BaseItemVisual), new FrameworkPropertyMetadata(TextRange.Invalid, FrameworkPropertyMetadataOptions.AffectsRender));
    /// <summary>
    /// Offset of the caret inside this item, or -1 when the caret is not in it.
    /// </summary>
    public static readonly DependencyProperty CaretProperty = DependencyProperty.Register(
        nameof(Caret), typeof(int), typeof(BaseItemVisual), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender));
    /// <summary>
    /// The brush and focus properties are shared with TextEditor through AddOwner with Inherits, so
    /// a value set on the editor flows down to every item visual without a binding.
    /// </summary>
    public static readonly DependencyProperty SelectionBrushProperty = TextEditor.SelectionBrushProperty.AddOwner(typeof(BaseItemVisual), new FrameworkPropertyMetadata(Brushes.LightSkyBlue, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
    public static readonly DependencyProperty SelectionBrushUnfocusedProperty = TextEditor.SelectionBrushUnfocusedProperty.AddOwner(typeof(BaseItemVisual), new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
    public static readonly DependencyProperty HasKeyboardFocusProperty = TextEditor.HasKeyboardFocusProperty.AddOwner(typeof(BaseItemVisual), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

    public INoteItemViewModel DataItem => DataContext as INoteItemViewModel;
    /// <summary>
    /// Item bounds in the enclosing TextEditor's coordinates. Hit tests against editor positions
    /// below use this rectangle.
    /// </summary>
    public virtual Rect Bounds => UIHelper.GetBoundsRelativeToParent<TextEditor>(this);
    public TextRange Selection {
        get => (TextRange)GetValue(SelectionProperty);
        set => SetValue(SelectionProperty, value);
    }
    public int Caret {
        get => (int)GetValue(CaretProperty);
        set => SetValue(CaretProperty, value);
    }
    public abstract int Length { get; }

    /// <summary>
    /// Colors the background of the selected region of the note item.
    /// </summary>
    [UsedImplicitly]
    public Brush SelectionBrush {
        get => (Brush)GetValue(SelectionBrushProperty);
        set => SetValue(SelectionBrushProperty, value);
    }

    /// <summary>
    /// Colors the background of the selected region of the note item when the editor
    /// doesn't have keyboard focus
    /// </summary>
    [UsedImplicitly]
    public Brush SelectionBrushUnfocused {
        get => (Brush)GetValue(SelectionBrushUnfocusedProperty);
        set => SetValue(SelectionBrushUnfocusedProperty, value);
    }

    public bool HasKeyboardFocus {
        get => (bool)GetValue(HasKeyboardFocusProperty);
        set => SetValue(HasKeyboardFocusProperty, value);
    }

    protected BaseItemVisual(INoteItemViewModel item) {
        DataContext = item;
        SnapsToDevicePixels = false;
        UseLayoutRounding = false;
        // Tags the visual with the item's note type for TextEditorPanel as soon as it is created.
        TextEditorPanel.SetNoteType(this, item.Type);
    }

    protected override void OnRender(DrawingContext dc) {
        base.OnRender(dc);
        // The caret is drawn only inside this check, so an invalid selection hides the caret even
        // when Caret is set.
        if (Selection.IsValid) {
            if (Selection.Length > 0) {
                //Render selection highlights
                var geometry = GetRelativeSelectionBounds(Selection.StartOffset, Selection.EndOffset);
                if (!geometry.IsEmpty()) {
                    // The highlight turns gray when the editor loses keyboard focus, so the
                    // selection stays visible.
                    var brush = HasKeyboardFocus ? SelectionBrush : SelectionBrushUnfocused;
                    dc.DrawGeometry(brush, null, geometry);
                }
            }
            //Render the caret
            if (Caret >= 0 && HasKeyboardFocus) {
                var position = GetRelativeCaretPosition(Caret);
                position.Width = CalculateCaretWidth();
                var renderRect = position;
                // Guidelines on all four edges snap the thin caret rectangle to device pixels so
                // it doesn't blur across two pixels.
                var guidelines = new GuidelineSet();
                guidelines.GuidelinesX.Add(renderRect.Left);
                guidelines.GuidelinesX.Add(renderRect.Right);
                guidelines.GuidelinesY.Add(renderRect.Top);
                guidelines.GuidelinesY.Add(renderRect.Bottom);
                dc.PushGuidelineSet(guidelines);
                var caretAnimation = CreateCaretAnimation(renderRect);
                // The animation clock swaps the caret rectangle for an empty one and back, which
                // makes it blink without any timer of its own.
                dc.DrawRectangle(Foreground, null, renderRect, caretAnimation.CreateClock());
                dc.Pop();
            }
        }
    }

    /// <summary>
    /// Returns the caret width in DIPs, such that it occupies exactly
    /// 1 pixel on the monitor
    /// </summary>
    /// <returns></returns>
    protected double CalculateCaretWidth() {
        // Example: at 150% display scaling PixelsPerDip is 1.5, so the caret is 1/1.5 ≈ 0.667 DIP
        // wide, which is exactly one physical pixel.
        var dpi = VisualTreeHelper.GetDpi(this);
        var scale = dpi.PixelsPerDip;
        //1 pixel is 1/scale DIP
        return 1d / scale;
    }

    private static RectAnimationBase CreateCaretAnimation(Rect pos) {
        //Duration of one blink cycle before it reverses
        var caretRateDefault = TimeSpan.FromMilliseconds(520);
        //Time at which the caret is hidden within the cycle
        var caretBlinkRateDefault = TimeSpan.FromMilliseconds(520 / 2);
        // Discrete keyframes show the full rectangle from 0 to 260 ms and an empty one from 260 to
        // 520 ms. AutoReverse then plays that backwards, so the caret stays hidden for 520 ms and
        // shows for 520 ms, repeating forever.
        RectAnimationUsingKeyFrames animation = new RectAnimationUsingKeyFrames {
            Duration = caretRateDefault,
            AutoReverse = true,
            RepeatBehavior = RepeatBehavior.Forever
        };
        RectKeyFrame firstFrame = new DiscreteRectKeyFrame(pos, KeyTime.FromTimeSpan(TimeSpan.Zero));
        // A zero-size rectangle at the same point draws nothing, which is how the caret is hidden.
        RectKeyFrame secondFrame = new DiscreteRectKeyFrame(new Rect(pos.X, pos.Y, 0, 0), KeyTime.FromTimeSpan(caretBlinkRateDefault));
        animation.KeyFrames.Add(firstFrame);
        animation.KeyFrames.Add(secondFrame);
        return animation;
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
        base.OnMouseLeftButtonDown(e);
        // The item doesn't handle clicks itself. The first TextEditor ancestor turns the press
        // into caret placement, and nothing happens if the item is not inside one.
        var editor = UIHelper.FindVisualParent<TextEditor>(this);
        editor?.OnItemMouseDown(this, e);
    }

    public abstract int GetOffsetFromPosition(Point position);

    /// <summary>
    /// Only the vertical position is compared, so any point in the item's row matches, whatever its
    /// X.
    /// </summary>
    public bool IntersectsOnHorizontalAxis(Point position) {
        var bounds = Bounds;
        //Only check to see if the position's vertical position intersects the visuals bounds rectangle
        return position.Y >= bounds.Top && position.Y <= bounds.Bottom;
    }

    /// <summary>
    /// Maps an editor point to whichever end of the item is nearer. Example: bounds 100 to 300 and
    /// X = 150 give distances 50 and 150, so the result is 0. A tie returns Length.
    /// </summary>
    public int GetOffsetFromEditorPosition(Point position) {
        var bounds = Bounds;
        //Determine whether X% is closer to the left or right
        double distanceFromLeft = Math.Abs(bounds.Left - position.X);
        double distanceFromRight = Math.Abs(bounds.Right - position.X);
        if (distanceFromLeft < distanceFromRight) {
            return 0;
        }
        return Length;
    }

    public abstract Geometry GetRelativeSelectionBounds(int start, int end);
    public abstract Rect GetRelativeCaretPosition(int offset);

    /// <summary>
    /// Offset computed as if union of all typed characters is a single string.
    /// <example>
    /// "Hello" + "\r" + "Hello2". If searching from offset 5, this function would find offset 11,
    /// which is the 6th character in the second string (index of 5).
    /// </example>
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="resultOffset"></param>
    /// <returns></returns>
    public abstract bool TryFindNextWordOffset(int offset, out int resultOffset);

    public abstract bool TryFindNextParagraphOffset(int offset, out int resultOffset);

    public abstract bool TryFindPreviousWordOffset(int offset, out int resultOffset);

    public abstract bool TryFindPreviousParagraphOffset(int offset, out int resultOffset);

    /// <summary>
    /// Detaches the visual so that it stops drawing selection and stops tracking its bindings.
    /// Subclasses that override this should call the base.
    /// </summary>
    public virtual void Cleanup() {
        ClearSelection();
        BindingOperations.ClearAllBindings(this);
    }

    /// <summary>
    /// Caret -1 and an invalid selection are the same "not selected" values that OnRender checks.
    /// </summary>
    public void ClearSelection() {
        Caret = -1;
        Selection = TextRange.Invalid;
    }
}

/// <summary>
/// Visual base that exposes its DataContext as a typed Item
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class BaseItemVisual<T> : BaseItemVisual where T : class, INoteItemViewModel {
    /// <summary>
    /// Null if DataContext has been replaced by an object that isn't a T.
    /// </summary>
    public T Item => DataContext as T;
    protected BaseItemVisual(T item) : base(item) { }
}
