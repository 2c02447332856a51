/*
 * Adds a read-only mode and a bullet position setting to a standard check box, with its own
 * default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderCheckBox : CheckBox
{
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ResponderCheckBox), new PropertyMetadata(false));

    /// <summary>
    /// Defaults to Left; nothing in this class reacts to it.
    /// </summary>
    public static readonly DependencyProperty BulletPositionProperty =
        DependencyProperty.Register(nameof(BulletPosition), typeof(BulletPosition), typeof(ResponderCheckBox),
            new FrameworkPropertyMetadata(BulletPosition.Left));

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

    static ResponderCheckBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCheckBox),
            new FrameworkPropertyMetadata(typeof(ResponderCheckBox)));
    }

    /// <summary>
    /// Skipping the base OnClick is what blocks toggling while IsReadOnly is true, so IsChecked
    /// keeps its value.
    /// </summary>
    protected override void OnClick()
    {
        if (!IsReadOnly)
            base.OnClick();
    }
}
