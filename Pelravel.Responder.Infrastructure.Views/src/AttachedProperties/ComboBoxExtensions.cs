/*
 * Attaches settings and input behaviour to ComboBox controls. Watermark, NoItemsWatermark,
 * SelectionBoxCustomItemTemplate and DropDownUsesMinWidth are only stored here, for styles or
 * templates to read. DisableMouseWheelIfReadOnly and EnableExtraKeyboardHandler hook event
 * handlers onto the ComboBox when they change. Both handlers are static and shared by every combo
 * box, so they read all per-control state from the sender at event time instead of keeping it in
 * this class. Setting either behaviour property on an element that is not a ComboBox stores the
 * value but wires nothing.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public class ComboBoxExtensions
{
    #region NoItemsWatermark Property

    /// <summary>
    /// Registered without a change callback, so this class only stores the text; the null default
    /// means no text is set.
    /// </summary>
    public static readonly DependencyProperty NoItemsWatermarkProperty = DependencyProperty.RegisterAttached(
        "NoItemsWatermark",
        typeof(string),
        typeof(ComboBoxExtensions),
        new FrameworkPropertyMetadata(null));

    public static void SetNoItemsWatermark(UIElement element, string value)
    {
        element.SetValue(NoItemsWatermarkProperty, value);
    }

    public static string GetNoItemsWatermark(UIElement element)
    {
        return (string)element.GetValue(NoItemsWatermarkProperty);
    }

    #endregion

    #region Watermark Property

    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
        "Watermark",
        typeof(string),
        typeof(ComboBoxExtensions),
        new FrameworkPropertyMetadata(null));

    public static void SetWatermark(UIElement element, string value)
    {
        element.SetValue(WatermarkProperty, value);
    }

    public static string GetWatermark(UIElement element)
    {
        return (string)element.GetValue(WatermarkProperty);
    }

    #endregion

    #region EnableExtraKeyboardHandler Property

    public static readonly DependencyProperty EnableExtraKeyboardHandlerProperty = DependencyProperty.RegisterAttached(
        "EnableExtraKeyboardHandler",
        typeof(bool),
        typeof(ComboBoxExtensions),
        new FrameworkPropertyMetadata(false, EnableExtraKeyboardHandlerChanged));

    public static void SetEnableExtraKeyboardHandler(UIElement element, bool value)
    {
        element.SetValue(EnableExtraKeyboardHandlerProperty, value);
    }

    public static bool GetEnableExtraKeyboardHandler(UIElement element)
    {
        return (bool)element.GetValue(EnableExtraKeyboardHandlerProperty);
    }

    #endregion

    #region ReadOnlyDisableMouseWheel Property

    /// <summary>
    /// Registered as DisableMouseWheelIfReadOnly with default false; its change callback adds or
    /// removes the wheel handler.
    /// </summary>
    public static readonly DependencyProperty DisableMouseWheelIfReadOnlyProperty = DependencyProperty.RegisterAttached(
        "DisableMouseWheelIfReadOnly",
        typeof(bool),
        typeof(ComboBoxExtensions),
        new FrameworkPropertyMetadata(false, OnDisableMouseWheelIfReadOnlyChanged));


    public static void SetDisableMouseWheelIfReadOnly(UIElement element, bool value)
    {
        element.SetValue(DisableMouseWheelIfReadOnlyProperty, value);
    }

    public static bool GetDisableMouseWheelIfReadOnly(UIElement element)
    {
        return (bool)element.GetValue(DisableMouseWheelIfReadOnlyProperty);
    }

    private static void OnDisableMouseWheelIfReadOnlyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is ComboBox comboBox)
        {
            // Removing before adding keeps exactly one subscription when the value is set to true
            // repeatedly, and leaves none when it turns false.
            comboBox.PreviewMouseWheel -= OnPreviewMouseWheel;
            if ((bool)e.NewValue)
            {
                comboBox.PreviewMouseWheel += OnPreviewMouseWheel;
            }
        }
    }

    private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // The wheel is swallowed only while the combo box both has keyboard focus and is
        // read-only. Handling the tunnelling preview event stops the bubbling wheel event, so the
        // combo box's own wheel handling does not run.
        if (sender is ComboBox { IsKeyboardFocused : true, IsReadOnly: true })
        {
            e.Handled = true;
        }
    }

    #endregion

    #region SelectionBoxCustomItemTemplate Property

    public static readonly DependencyProperty SelectionBoxCustomItemTemplateProperty =
        DependencyProperty.RegisterAttached("SelectionBoxCustomItemTemplate",
            typeof(DataTemplate),
            typeof(ComboBoxExtensions),
            new FrameworkPropertyMetadata(null));

    public static void SetSelectionBoxCustomItemTemplate(UIElement element, DataTemplate value)
    {
        element.SetValue(SelectionBoxCustomItemTemplateProperty, value);
    }

    public static DataTemplate GetSelectionBoxCustomItemTemplate(UIElement element)
    {
        return (DataTemplate)element.GetValue(SelectionBoxCustomItemTemplateProperty);
    }

    #endregion

    #region DropDownUsesMinWidth Property

    /// <summary>
    /// Defaults to true, unlike the other flags here, so templates see it as on unless a screen
    /// turns it off.
    /// </summary>
    public static readonly DependencyProperty DropDownUsesMinWidthProperty =
        DependencyProperty.RegisterAttached("DropDownUsesMinWidth",
            typeof(bool),
            typeof(ComboBoxExtensions),
            new FrameworkPropertyMetadata(true));


    public static void SetDropDownUsesMinWidth(UIElement element, bool value)
    {
        element.SetValue(DropDownUsesMinWidthProperty, value);
    }

    public static bool GetDropDownUsesMinWidth(UIElement element)
    {
        return (bool)element.GetValue(DropDownUsesMinWidthProperty);
    }

    #endregion

    #region EnableExtraKeyboardHandler

    private static void EnableExtraKeyboardHandlerChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is ComboBox comboBox)
        {
            // The handler is attached when this property turns true on a ComboBox and removed when
            // it turns false; elements of any other type get nothing.
            comboBox.PreviewKeyDown -= OnComboBoxKeyDown;
            if ((bool)e.NewValue)
            {
                comboBox.PreviewKeyDown += OnComboBoxKeyDown;
            }
        }
    }

    private static void OnComboBoxKeyDown(object sender, KeyEventArgs e)
    {
        var comboBox = (ComboBox)sender;

        // A read-only combo box swallows every key except Tab, so the user can still leave it with
        // Tab or Shift+Tab but cannot change it from the keyboard.
        if (comboBox.IsReadOnly && e.Key != Key.Tab)
        {
            e.Handled = true;
            return;
        }

        var specialOperation = (e.Key == Key.Back
                                || e.Key == Key.Delete);

        // On a non-editable combo box, Backspace or Delete clears the selection. For example, with
        // an item selected, pressing Delete sets SelectedItem to null and marks the key handled.
        // Editable combo boxes keep these keys for editing their text.
        if (specialOperation && !comboBox.IsEditable)
        {
            comboBox.SelectedItem = null;
            e.Handled = true;
        }
    }

    #endregion
}
