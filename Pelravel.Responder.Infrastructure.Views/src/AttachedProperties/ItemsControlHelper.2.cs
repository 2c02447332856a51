/*
 * Lets XAML supply a GroupStyle to an ItemsControl through an attached property, because
 * ItemsControl.GroupStyle is a collection property with no setter.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ItemsControlHelper
{
	public static readonly DependencyProperty ExtendedGroupStyleProperty = DependencyProperty.RegisterAttached(
		"ExtendedGroupStyle",
		typeof(GroupStyle),
		typeof(ItemsControlHelper),
		new FrameworkPropertyMetadata(null, OnGroupStyleChanged));

	public static void SetExtendedGroupStyle(UIElement element, GroupStyle value) => element.SetValue(ExtendedGroupStyleProperty, value);

	public static GroupStyle GetExtendedGroupStyle(UIElement element) => (GroupStyle)element.GetValue(ExtendedGroupStyleProperty);

	private static void OnGroupStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not ItemsControl control) return;

		// Each non-null new value is appended to the collection; a null value adds nothing, and
		// other element types are ignored.
		if (e.NewValue is GroupStyle style)
		{
			control.GroupStyle.Add(style);
		}
	}
}
