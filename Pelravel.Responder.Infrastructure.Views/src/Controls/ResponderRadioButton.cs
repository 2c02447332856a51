/*
 * Extends RadioButton so that a click can return a checked button to null when IsOptional is set,
 * and so that clicks change nothing when IsReadOnly is set. Both behaviours live in the OnClick
 * override.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
///     A RadioButton that support optionality via an IsOptional property, meaning you can
///     deselect a selected RadioButton by clicking on it again.
/// </summary>
public class ResponderRadioButton : RadioButton
{
    public static readonly DependencyProperty IsOptionalProperty =
        DependencyProperty.Register(nameof(IsOptional), typeof(bool), typeof(ResponderRadioButton),
            new PropertyMetadata(false));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(ResponderRadioButton),
            new PropertyMetadata(false));

    public static readonly DependencyProperty BulletPositionProperty =
        DependencyProperty.Register(nameof(BulletPosition), typeof(BulletPosition), typeof(ResponderRadioButton),
            new FrameworkPropertyMetadata(BulletPosition.Left));

    /// <summary>Whether or not the radio button has a neutral position.</summary>
    public bool IsOptional
    {
        get => (bool)GetValue(IsOptionalProperty);
        set => SetValue(IsOptionalProperty, value);
    }

    /// <summary>
    ///     Whether or not the radio button is read only, meaning the user should not be able to
    ///     change its value.
    /// </summary>
    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public BulletPosition BulletPosition
    {
        get => (BulletPosition)GetValue(BulletPositionProperty);
        set => SetValue(BulletPositionProperty, value);
    }

    static ResponderRadioButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderRadioButton),
            new FrameworkPropertyMetadata(typeof(ResponderRadioButton)));
    }

    /// <summary>
    /// Returning before base.OnClick when read-only also means the Click event is not raised. The
    /// prior IsChecked is captured first because the base click leaves an already checked radio
    /// button checked. When the button was true and IsOptional is on, it becomes null, the neutral
    /// state, rather than false.
    /// </summary>
    protected override void OnClick()
    {
        if (IsReadOnly)
            return;
        var isChecked = IsChecked;
        base.OnClick();
        if (IsOptional && isChecked == true)
            IsChecked = null;
    }
}
