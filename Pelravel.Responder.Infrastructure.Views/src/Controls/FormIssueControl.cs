/*
 * A WPF control that shows one form issue: its text, an icon with its own foreground, and optional
 * tag content with a template. It can also draw attention to itself through IMagicFocus.
 * OnApplyTemplate looks up a Border named PART_MagicFocusBorder and a TextBlock named
 * PART_IssueText. MagicFocus then scrolls the control into view and runs a storyboard that flashes
 * that border's opacity and briefly switches the text foreground.
 */
using Pelravel.Responder.Infrastructure.Views.MagicFocus;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class FormIssueControl : Control, IMagicFocus
{
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
        nameof(Text), typeof(string), typeof(FormIssueControl), new PropertyMetadata(null));

    public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
        nameof(IconSource), typeof(Uri), typeof(FormIssueControl), new PropertyMetadata(null));

    public static readonly DependencyProperty IconForegroundProperty = DependencyProperty.Register(
        nameof(IconForeground), typeof(Brush), typeof(FormIssueControl), new PropertyMetadata(null));

    public static readonly DependencyProperty TagContentProperty = DependencyProperty.Register(
        nameof(TagContent), typeof(object), typeof(FormIssueControl), new PropertyMetadata(default));

    public static readonly DependencyProperty TagContentTemplateProperty = DependencyProperty.Register(
        nameof(TagContentTemplate), typeof(DataTemplate), typeof(FormIssueControl), new PropertyMetadata(default));

    /// <summary>
    /// Registered under the name Index. The default of -1 is also what IList.IndexOf returns for an
    /// item the list does not hold, and the issues expander control writes this value into each
    /// container it prepares.
    /// </summary>
    public static readonly DependencyProperty IndexTemplateProperty = DependencyProperty.Register(
        nameof(Index), typeof(int), typeof(FormIssueControl), new PropertyMetadata(-1));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Uri IconSource
    {
        get => (Uri)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }

    public Brush IconForeground
    {
        get => (Brush)GetValue(IconForegroundProperty);
        set => SetValue(IconForegroundProperty, value);
    }

    public object TagContent
    {
        get => GetValue(TagContentProperty);
        set => SetValue(TagContentProperty, value);
    }

    public DataTemplate TagContentTemplate
    {
        get => (DataTemplate)GetValue(TagContentTemplateProperty);
        set => SetValue(TagContentTemplateProperty, value);
    }

    public int Index
    {
        get => (int)GetValue(IndexTemplateProperty);
        set => SetValue(IndexTemplateProperty, value);
    }

    private Border _magicFocusBorder;
    private TextBlock _textBlock;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The as-casts give null when a part is missing or of another type. AnimateMagicFocus uses
        // both fields without a null check, so the template has to supply them before MagicFocus
        // is called.
        _magicFocusBorder = Template.FindName("PART_MagicFocusBorder", this) as Border;
        _textBlock = Template.FindName("PART_IssueText", this) as TextBlock;
    }

    public void MagicFocus(FormMagicFocusConfig config)
    {
        // BringIntoView runs before the storyboard starts, so the flash plays once the control has
        // been scrolled into view.
        BringIntoView();
        AnimateMagicFocus(config);
    }

    private void AnimateMagicFocus(FormMagicFocusConfig config)
    {
        var storyboard = new Storyboard();
        // FillBehavior.Stop releases the animated Opacity and Foreground when the storyboard ends,
        // so both return to their own values instead of holding the last frame.
        storyboard.FillBehavior = FillBehavior.Stop;

        // The background is assigned directly rather than animated, so it stays the highlight
        // brush after the storyboard; only the border's opacity is animated.
        _magicFocusBorder.Background = config.HighlightBrush;
        var flashAnimation = FormMagicFocusAdorner.CreateFlashAnimation(config.HighlightOpacity);
        var foregroundAnim = CreateForegroundAnim(config.HighlightForeground);

        // Add the animation to the storyboard
        storyboard.Children.Add(flashAnimation);
        storyboard.Children.Add(foregroundAnim);
        Storyboard.SetTarget(flashAnimation, _magicFocusBorder);
        Storyboard.SetTarget(foregroundAnim, _textBlock);
        Storyboard.SetTargetProperty(flashAnimation, new PropertyPath(Border.OpacityProperty));
        Storyboard.SetTargetProperty(foregroundAnim, new PropertyPath(TextBlock.ForegroundProperty));

        storyboard.Begin();
    }

    /// <summary>
    /// Builds discrete key frames over one second: the control's Foreground at 0 ms, the highlight
    /// from 100 ms through 900 ms, and the control's Foreground again at 1000 ms. Foreground is
    /// read when the animation is built, so a change made during the flash does not reach it.
    /// </summary>
    private ObjectAnimationUsingKeyFrames CreateForegroundAnim(Brush highlight)
    {
        var foregroundAnimation = new ObjectAnimationUsingKeyFrames();
        var normalColorKeyFrame = new DiscreteObjectKeyFrame(Foreground, KeyTime.FromTimeSpan(TimeSpan.Zero));
        var targetColorKeyFrame = new DiscreteObjectKeyFrame(highlight, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100)));
        var targetColorKeyFrame2 = new DiscreteObjectKeyFrame(highlight, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(900)));
        var normalColorKeyFrame2 = new DiscreteObjectKeyFrame(Foreground, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(1000)));
        foregroundAnimation.KeyFrames.Add(normalColorKeyFrame);
        foregroundAnimation.KeyFrames.Add(targetColorKeyFrame);
        foregroundAnimation.KeyFrames.Add(targetColorKeyFrame2);
        foregroundAnimation.KeyFrames.Add(normalColorKeyFrame2);
        return foregroundAnimation;
    }
}
