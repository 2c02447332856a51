using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// An attached property that allows for attaching mouse down event handling logic on an arbitrary element.
    /// </summary>
    public static class ClickHelper
    {
        public static readonly DependencyProperty OnClickProperty =
            DependencyProperty.RegisterAttached(
                "OnClick",
                typeof(ICommand),
                typeof(ClickHelper),
                new FrameworkPropertyMetadata(null, OnClickAttached));

        /// <summary>
        /// Sets the OnClick dependency attribute.
        /// </summary>
        /// <param name="element">The panel object in which this property is assigned.</param>
        /// <param name="value">The command to execute.</param>
        public static void SetOnClick(UIElement element, ICommand value)
        {
            element.SetValue(OnClickProperty, value);
        }

        /// <summary>
        /// Gets the OnClick dependency attribute.
        /// </summary>
        /// <param name="element">The panel object in which this property is assigned.</param>
        /// <returns>The command to execute.</returns>
        public static ICommand GetOnClick(UIElement element)
        {
            return (ICommand)element.GetValue(OnClickProperty);
        }

        /// <summary>
        /// Attaches the mouse handling down logic.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">Information about the property change.</param>
        private static void OnClickAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                element.MouseDown -= OnClick;
                if (e.NewValue is ICommand)
                {
                    element.MouseDown += OnClick;
                }
            }
        }

        /// <summary>
        /// The OnClick method is the event handler which calls the designated command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data of the mouse button event.</param>
        private static void OnClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement obj && obj.Visibility.Equals(Visibility.Visible))
            {
                ICommand callback = GetOnClick(obj);
                if (callback != null && callback.CanExecute(null))
                {
                    callback.Execute(null);
                }
            }
        }
    }
}
