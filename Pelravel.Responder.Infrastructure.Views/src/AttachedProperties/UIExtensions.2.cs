/*
 * Declares three attached properties, a corner radius, a margin for a pressed border and a drop
 * shadow effect, that styles and templates can set and read on elements. None of them registers a
 * change callback, so they only hold values for setters and bindings to use.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties {
    public static class UIExtensions {
        /// <summary>
        /// The default is a zero radius on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
            "CornerRadius", typeof(CornerRadius), typeof(UIExtensions), new FrameworkPropertyMetadata(new CornerRadius())
        );

        /// <summary>
        /// The default is zero thickness on every side.
        /// </summary>
        public static readonly DependencyProperty PressedBorderMarginProperty = DependencyProperty.RegisterAttached(
            "PressedBorderMargin", typeof(Thickness), typeof(UIExtensions), new FrameworkPropertyMetadata(new Thickness())
        );

        /// <summary>
        /// Null by default, meaning no effect is stored.
        /// </summary>
        public static readonly DependencyProperty DropShadowProperty = DependencyProperty.RegisterAttached(
            "DropShadow", typeof(Effect), typeof(UIExtensions), new PropertyMetadata(null)
        );

        public static void SetCornerRadius(UIElement element, CornerRadius value) {
            element.SetValue(CornerRadiusProperty, value);
        }

        public static CornerRadius GetCornerRadius(UIElement element) {
            return (CornerRadius) element.GetValue(CornerRadiusProperty);
        }

        public static void SetPressedBorderMargin(UIElement element, Thickness value) {
            element.SetValue(PressedBorderMarginProperty, value);
        }

        public static Thickness GetPressedBorderMargin(UIElement element) {
            return (Thickness) element.GetValue(PressedBorderMarginProperty);
        }

        /// <summary>
        /// These accessors take DependencyObject, unlike the others, so the shadow can be set on
        /// objects that are not UIElements.
        /// </summary>
        public static void SetDropShadow(DependencyObject element, Effect value) {
            element.SetValue(DropShadowProperty, value);
        }

        public static Effect GetDropShadow(DependencyObject element) {
            return (Effect) element.GetValue(DropShadowProperty);
        }
    }
}
