/*
 * Holds per-element magic-focus settings as dependency properties on a FrameworkElement, so that a
 * Style attached through FormMagicFocusExtensions can fill them in with setters. A fresh instance
 * is created from that style each time a focus request runs. The extension methods and the adorner
 * then read its values.
 */
namespace Pelravel.Responder.Infrastructure.Views.MagicFocus
{
    using System.Windows;
    using System.Windows.Media;

    public class FormMagicFocusConfig : FrameworkElement
    {
        public static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.Register(nameof(HighlightBrush), typeof(System.Windows.Media.Brush), typeof(FormMagicFocusConfig), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Peak opacity of the flash, defaulting to 1.0; it is the value held between 100 and 1000
        /// ms of the flash animation.
        /// </summary>
        public static readonly DependencyProperty HighlightOpacityProperty = DependencyProperty.Register(nameof(HighlightOpacity), typeof(double), typeof(FormMagicFocusConfig), new FrameworkPropertyMetadata(1.0));
        public static readonly DependencyProperty HighlightForegroundProperty = DependencyProperty.Register(nameof(HighlightForeground), typeof(System.Windows.Media.Brush), typeof(FormMagicFocusConfig), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Defaults to true; when false the element is only brought into view, not focused.
        /// </summary>
        public static readonly DependencyProperty SetsFocusProperty = DependencyProperty.Register(nameof(SetsFocus), typeof(bool), typeof(FormMagicFocusConfig), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// Defaults to false; when true the element itself handles the request through IMagicFocus,
        /// and no default focus or flash happens.
        /// </summary>
        public static readonly DependencyProperty SelfFocusProperty = DependencyProperty.Register(nameof(SelfFocus), typeof(bool), typeof(FormMagicFocusConfig), new FrameworkPropertyMetadata(false));

        public System.Windows.Media.Brush HighlightBrush
        {
            get => (System.Windows.Media.Brush)this.GetValue(HighlightBrushProperty);
            set => this.SetValue(HighlightBrushProperty, value);
        }

        public double HighlightOpacity
        {
            get => (double)this.GetValue(HighlightOpacityProperty);
            set => this.SetValue(HighlightOpacityProperty, value);
        }

        public Brush HighlightForeground
        {
            get => (Brush)this.GetValue(HighlightForegroundProperty);
            set => this.SetValue(HighlightForegroundProperty, value);
        }

        public bool SetsFocus
        {
            get => (bool)this.GetValue(SetsFocusProperty);
            set => this.SetValue(SetsFocusProperty, value);
        }

        public bool SelfFocus
        {
            get => (bool)this.GetValue(SelfFocusProperty);
            set => this.SetValue(SelfFocusProperty, value);
        }
    }
}
