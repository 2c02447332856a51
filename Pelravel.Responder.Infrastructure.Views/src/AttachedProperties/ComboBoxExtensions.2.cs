using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    /// A static class providing additional helpers for WPF ComboBoxes.
    /// </summary>
    public class ComboBoxExtensions
    {
        /// <summary>
        /// A dependency property for setting a watermark message for a combo box without items.
        /// </summary>
        public static readonly DependencyProperty NoItemsWatermarkProperty =
            DependencyProperty.RegisterAttached(
                "NoItemsWatermark",
                typeof(string),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the empty item watermark property.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">The message to display to the user when the list is empty.</param>
        public static void SetNoItemsWatermark(UIElement element, string value)
        {
            element.SetValue(NoItemsWatermarkProperty, value);
        }

        /// <summary>
        /// Gets the empty item watermark property.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>The value to display when the ComboBox is empty.</returns>
        public static string GetNoItemsWatermark(UIElement element)
        {
            return (string)element.GetValue(NoItemsWatermarkProperty);
        }

        /// <summary>
        /// A dependency property for setting a watermark message for a combo box.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached(
                "Watermark",
                typeof(string),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the watermark message of the ComboBox.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">The watermark message to display to the user.</param>
        public static void SetWatermark(UIElement element, string value)
        {
            element.SetValue(WatermarkProperty, value);
        }

        /// <summary>
        /// Gets the watermark message of the ComboBox.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>The watermark message.</returns>
        public static string GetWatermark(UIElement element)
        {
            return (string)element.GetValue(WatermarkProperty);
        }

        /// <summary>
        /// A dependency property for indicating if extra keyboard handling should be enabled.
        /// </summary>
        public static readonly DependencyProperty EnableExtraKeyboardHandlerProperty =
            DependencyProperty.RegisterAttached(
                "EnableExtraKeyboardHandler",
                typeof(bool),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(false, EnableExtraKeyboardHandlerChanged));

        /// <summary>
        /// Sets the flag to enable extra keyboard handling.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">True to enable extra keyboard handling.</param>
        public static void SetEnableExtraKeyboardHandler(UIElement element, bool value)
        {
            element.SetValue(EnableExtraKeyboardHandlerProperty, value);
        }

        /// <summary>
        /// Gets the value of extra keyboard handling.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>True if handling is enabled; false otherwise.</returns>
        public static bool GetEnableExtraKeyboardHandler(UIElement element)
        {
            return (bool)element.GetValue(EnableExtraKeyboardHandlerProperty);
        }

        /// <summary>
        /// A dependency property for determining if mouse wheel should be disabled on a read only combo box.
        /// </summary>
        public static readonly DependencyProperty DisableMouseWheelIfReadOnlyProperty =
            DependencyProperty.RegisterAttached(
                "DisableMouseWheelIfReadOnly",
                typeof(bool),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(false, OnDisableMouseWheelIfReadOnlyChanged));

        /// <summary>
        /// Sets the flag for disabling mouse-wheel support on read only combo boxes.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">True to disable mouse wheel support for this combobox.</param>
        public static void SetDisableMouseWheelIfReadOnly(UIElement element, bool value)
        {
            element.SetValue(DisableMouseWheelIfReadOnlyProperty, value);
        }

        /// <summary>
        /// Gets the value of the mouse-wheel disable flag.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>True if mouse wheel support should be disabled; false otherwise.</returns>
        public static bool GetDisableMouseWheelIfReadOnly(UIElement element)
        {
            return (bool)element.GetValue(DisableMouseWheelIfReadOnlyProperty);
        }

        /// <summary>
        /// A dependency property for setting a custom item template for the ComboBox's selected item.
        /// </summary>
        public static readonly DependencyProperty SelectionBoxCustomItemTemplateProperty =
            DependencyProperty.RegisterAttached(
                "SelectionBoxCustomItemTemplate",
                typeof(DataTemplate),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Sets the item template for the selected item of the ComboBox.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">The DataTemplate to display for the selected item.</param>
        public static void SetSelectionBoxCustomItemTemplate(UIElement element, DataTemplate value)
        {
            element.SetValue(SelectionBoxCustomItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets the SelectionBoxCustomItemTemplate property.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>The DataTemplate for the selected item.</returns>
        public static DataTemplate GetSelectionBoxCustomItemTemplate(UIElement element)
        {
            return (DataTemplate)element.GetValue(SelectionBoxCustomItemTemplateProperty);
        }

        /// <summary>
        /// A dependency property for determining if the drop down uses the minimum
        /// width available for its list.
        /// </summary>
        public static readonly DependencyProperty DropDownUsesMinWidthProperty =
            DependencyProperty.RegisterAttached(
                "DropDownUsesMinWidth",
                typeof(bool),
                typeof(ComboBoxExtensions),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Sets the flag for restricting the dropdown list width to the ComboBox width.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <param name="value">True to restrict dropdown list width for this combobox.</param>
        public static void SetDropDownUsesMinWidth(UIElement element, bool value)
        {
            element.SetValue(DropDownUsesMinWidthProperty, value);
        }

        /// <summary>
        /// Gets the value of the DropDownUsesMinWidth flag.
        /// </summary>
        /// <param name="element">The ComboBox.</param>
        /// <returns>True if dropdown list width should be restricted to the ComboBox width; false otherwise.</returns>
        public static bool GetDropDownUsesMinWidth(UIElement element)
        {
            return (bool)element.GetValue(DropDownUsesMinWidthProperty);
        }

        private static void OnDisableMouseWheelIfReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ComboBox element)
            {
                element.PreviewMouseWheel -= OnPreviewMouseWheel;

                if ((bool)e.NewValue)
                {
                    element.PreviewMouseWheel += OnPreviewMouseWheel;
                }
            }
        }

        private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ComboBox element && element.IsKeyboardFocused && element.IsReadOnly)
            {
                e.Handled = true;
            }
        }

        private static void EnableExtraKeyboardHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ComboBox element)
            {
                element.PreviewKeyDown -= OnComboBoxKeyDown;

                if ((bool)e.NewValue)
                {
                    element.PreviewKeyDown += OnComboBoxKeyDown;
                }
            }
        }

        private static void OnComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox.IsReadOnly && e.Key != Key.Tab)
            {
                e.Handled = true;
                return;
            }

            if (e.Key is Key.Delete or Key.Back && !comboBox.IsEditable)
            {
                comboBox.SelectedItem = null;
                e.Handled = true;
            }
        }
    }
}
