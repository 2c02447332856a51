/*
 * Attached properties for list boxes. ScrollToSelected keeps the selected item scrolled into view
 * by hooking SelectionChanged. The NoItemContent family, its margin and IsPressed only store
 * values on an element, with no change callback in this class, so any visible effect depends on
 * code that reads them.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ListBoxExtensions
{
    /// <summary>
    /// This is the only property here with a change callback; it can be set on any UIElement but
    /// acts only on a ListBox.
    /// </summary>
    public static readonly DependencyProperty ScrollToSelectedProperty = DependencyProperty.RegisterAttached("ScrollToSelected", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(false, OnScrollToSelectedChanged));
    public static void SetScrollToSelected(UIElement element, bool value) => element.SetValue(ScrollToSelectedProperty, value);
    public static bool GetScrollToSelected(UIElement element) => (bool)element.GetValue(ScrollToSelectedProperty);

    /// <summary>
    /// This is a plain flag with no callback, so setting it changes nothing within this class.
    /// </summary>
    public static readonly DependencyProperty ShowNoItemContentProperty = DependencyProperty.RegisterAttached("ShowNoItemContent", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(false));
    public static void SetShowNoItemContent(UIElement element, bool value) => element.SetValue(ShowNoItemContentProperty, value);
    public static bool GetShowNoItemContent(UIElement element) => (bool)element.GetValue(ShowNoItemContentProperty);

    /// <summary>
    /// Typed as object, so any value is accepted and the getter needs no cast.
    /// </summary>
    public static readonly DependencyProperty NoItemContentProperty = DependencyProperty.RegisterAttached("NoItemContent", typeof(object), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(null));
    public static void SetNoItemContent(UIElement element, object value) => element.SetValue(NoItemContentProperty, value);
    public static object GetNoItemContent(UIElement element) => element.GetValue(NoItemContentProperty);

    public static readonly DependencyProperty NoItemContentTemplateProperty = DependencyProperty.RegisterAttached("NoItemContentTemplate", typeof(DataTemplate), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(null));
    public static void SetNoItemContentTemplate(UIElement element, DataTemplate value) => element.SetValue(NoItemContentTemplateProperty, value);
    public static DataTemplate GetNoItemContentTemplate(UIElement element) => (DataTemplate)element.GetValue(NoItemContentTemplateProperty);

    /// <summary>
    /// Unlike its neighbours, this uses PropertyMetadata and DependencyObject accessors, so it can
    /// be set on objects that are not UIElements. Its default is a zero Thickness.
    /// </summary>
    public static readonly DependencyProperty NoItemContentTemplateMarginProperty = DependencyProperty.RegisterAttached("NoItemContentTemplateMargin", typeof(Thickness), typeof(ListBoxExtensions), new PropertyMetadata(new Thickness()));
    public static void SetNoItemContentTemplateMargin(DependencyObject element, Thickness value) => element.SetValue(NoItemContentTemplateMarginProperty, value);
    public static Thickness GetNoItemContentTemplateMargin(DependencyObject element) => (Thickness)element.GetValue(NoItemContentTemplateMarginProperty);

	/// <summary>
	/// The value is only stored; nothing here sets it in response to input.
	/// </summary>
	public static readonly DependencyProperty IsPressedProperty = DependencyProperty.RegisterAttached(
		"IsPressed", typeof(bool), typeof(ListBoxExtensions), new FrameworkPropertyMetadata(defaultValue: false));
	public static void SetIsPressed(UIElement element, bool value) => element.SetValue(IsPressedProperty, value);
	public static bool GetIsPressed(UIElement element) => (bool)element.GetValue(IsPressedProperty);

	private static void OnScrollToSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Other element types are ignored, so setting the property on a non-ListBox has no effect.
        if (d is not ListBox listBox) return;

        // Detaching first keeps at most one subscription and lets a false value remove it.
        listBox.SelectionChanged -= ListBoxOnSelectionChanged;

        if ((bool)e.NewValue)
        {
            listBox.SelectionChanged += ListBoxOnSelectionChanged;
        }
    }

    private static void ListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
        var listBox = (ListBox)sender;
        // A cleared selection leaves SelectedItem null, and there is nothing to scroll to. With
        // several items selected, SelectedItem is the first of them.
        if (listBox.SelectedItem is not null)
        {
	        listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
