/*
 * A checkbox that ignores clicks while IsReadOnly is set, so the user cannot toggle it, though
 * bindings and code can still change IsChecked. BulletPosition is only stored, for the style to
 * read.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class ResponderCheckBox : CheckBox
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ResponderCheckBox), new PropertyMetadata(false));

        public static readonly DependencyProperty BulletPositionProperty = DependencyProperty.Register("BulletPosition", typeof(BulletPosition), typeof(ResponderCheckBox), new FrameworkPropertyMetadata(BulletPosition.Left));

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
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderCheckBox), new FrameworkPropertyMetadata(typeof(ResponderCheckBox)));
        }

        /// <summary>
        /// The check state toggles inside OnClick, so returning early for a mouse or keyboard click
        /// skips both the toggle and the Click event.
        /// </summary>
        protected override void OnClick()
        {
            if (IsReadOnly)
                return;
            base.OnClick();
        }
    }
}
