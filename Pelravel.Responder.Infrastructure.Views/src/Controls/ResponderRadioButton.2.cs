/*
 * A radio button with read-only, optional and bullet-position settings: read-only ignores clicks,
 * and optional lets a click on an already checked button clear it to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderRadioButton : RadioButton
{
    public static readonly DependencyProperty IsOptionalProperty =
        DependencyProperty.Register("IsOptional", typeof(bool), typeof(ResponderRadioButton), new PropertyMetadata(false));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ResponderRadioButton), new PropertyMetadata(false));

    public static readonly DependencyProperty BulletPositionProperty =
        DependencyProperty.Register(nameof(BulletPosition), typeof(BulletPosition), typeof(ResponderRadioButton),
            new FrameworkPropertyMetadata(BulletPosition.Left));

    public bool IsOptional
    {
        get => (bool)GetValue(IsOptionalProperty);
        set => SetValue(IsOptionalProperty, value);
    }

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
    /// The state is captured before the base click, because a standard radio button stays checked
    /// when clicked again. With IsOptional and a previous value of true, the value is then set to
    /// null, an unset state; a click on an unchecked button checks it as usual.
    /// </summary>
    protected override void OnClick()
    {
        if (!IsReadOnly)
        {
            var isChecked = IsChecked;
            base.OnClick();
            if (IsOptional && isChecked == true)
            {
                IsChecked = null;
            }
        }
    }
}
