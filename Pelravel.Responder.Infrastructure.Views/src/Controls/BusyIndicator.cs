/*
 * Declares a content control whose busy flag, two content slots with their templates, and overlay
 * brush are registered as dependency properties. It sets no change callbacks, so the class runs no
 * logic of its own. Its look and behavior come from the default style it is keyed to and from
 * whatever binds to these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Represents a busy indicator control that masks part of the UI with a content and says to the user that some loading is in place. 
    /// </summary>
    public class BusyIndicator : ContentControl
    {
        /// <summary>
        /// Assigned in the static constructor, which runs before any instance exists.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty;

        /// <summary>
        /// Two independent content slots, upper and lower, each with its own optional template; all
        /// four default to null.
        /// </summary>
        public static readonly DependencyProperty BusyContentUpperProperty;
        public static readonly DependencyProperty BusyContentUpperTemplateProperty;
        public static readonly DependencyProperty BusyContentLowerProperty;
        public static readonly DependencyProperty BusyContentLowerTemplateProperty;

        /// <summary>
        /// Defaults to a transparent brush.
        /// </summary>
        public static readonly DependencyProperty OverlayBrushProperty;

        #region IsBusy

        /// <summary>
        /// No change callback is registered, so setting IsBusy runs no code in this class.
        /// </summary>
        public bool IsBusy { get => (bool) GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        #endregion
        #region BusyContent

        public object? BusyContentUpper { get => GetValue(BusyContentUpperProperty); set => SetValue(BusyContentUpperProperty, value); }

        #endregion
        #region BusyContentTemplate

        public DataTemplate? BusyContentUpperTemplate { get => (DataTemplate) GetValue(BusyContentUpperTemplateProperty); set => SetValue(BusyContentUpperTemplateProperty, value); }

        #endregion

        #region BusyContent

        public object? BusyContentLower { get => GetValue(BusyContentLowerProperty); set => SetValue(BusyContentLowerProperty, value); }

        #endregion
        #region BusyContentTemplate

        public DataTemplate? BusyContentLowerTemplate { get => (DataTemplate) GetValue(BusyContentLowerTemplateProperty); set => SetValue(BusyContentLowerTemplateProperty, value); }

        #endregion

        #region OverlayBrush

        public Brush OverlayBrush { get => (Brush) GetValue(OverlayBrushProperty); set => SetValue(OverlayBrushProperty, value); }

        #endregion

        /// <summary>
        /// Overriding the default style key makes WPF look up the theme style keyed to
        /// BusyIndicator instead of the one for ContentControl.
        /// </summary>
        static BusyIndicator()
        {
            IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

            BusyContentUpperProperty = DependencyProperty.Register("BusyContentUpper", typeof(object), typeof(BusyIndicator));
            BusyContentUpperTemplateProperty = DependencyProperty.Register("BusyContentUpperTemplate", typeof(DataTemplate), typeof(BusyIndicator), new PropertyMetadata(null));

            BusyContentLowerProperty = DependencyProperty.Register("BusyContentLower", typeof(object), typeof(BusyIndicator));
            BusyContentLowerTemplateProperty = DependencyProperty.Register("BusyContentLowerTemplate", typeof(DataTemplate), typeof(BusyIndicator), new PropertyMetadata(null));

            OverlayBrushProperty = DependencyProperty.Register("OverlayBrush", typeof(Brush), typeof(BusyIndicator), new PropertyMetadata(Brushes.Transparent));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
        }
    }
}
