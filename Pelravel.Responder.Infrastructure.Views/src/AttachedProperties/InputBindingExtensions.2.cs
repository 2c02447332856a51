/*
 * Rebuilds a FrameworkElement's InputBindings whenever either attached source changes.
 * AttachedBindings supplies ready InputBinding objects, and ShortcutCommands supplies
 * ShortcutCommand items whose shortcut text is parsed into a KeyGesture. Each rebuild clears the
 * collection, then adds the attached bindings followed by the parsed shortcuts. TrackIsEnabled is
 * separate: it writes whether the element is both enabled and visible into a view-model object
 * each time either flag changes.
 */
#nullable enable
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;
using Pelravel.Responder.Infrastructure.Util.Shortcut;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class InputBindingExtensions
{
	/// <summary>
	/// Only replacing or clearing the collection triggers a rebuild, so edits made inside an
	/// already assigned collection are not applied until one of the two properties changes again.
	/// </summary>
	public static readonly DependencyProperty AttachedBindingsProperty = DependencyProperty.RegisterAttached("AttachedBindings", typeof(InputBindingCollection), typeof(InputBindingExtensions), new FrameworkPropertyMetadata(defaultValue: null, OnAttachedBindingsChanged));
	public static void SetAttachedBindings(UIElement element, InputBindingCollection value) => element.SetValue(AttachedBindingsProperty, value);
	public static InputBindingCollection GetAttachedBindings(UIElement element) => (InputBindingCollection)element.GetValue(AttachedBindingsProperty);

	/// <summary>
	/// Typed as a plain IList, so any items can be stored, but only ShortcutCommand entries become
	/// bindings.
	/// </summary>
	public static readonly DependencyProperty ShortcutCommandsProperty = DependencyProperty.RegisterAttached("ShortcutCommands", typeof(IList), typeof(InputBindingExtensions), new FrameworkPropertyMetadata(defaultValue: null, OnShortcutCommandsChanged));
	public static void SetShortcutCommands(UIElement element, IList value) => element.SetValue(ShortcutCommandsProperty, value);
	public static IList GetShortcutCommands(UIElement element) => (IList)element.GetValue(ShortcutCommandsProperty);

	public static readonly DependencyProperty TrackIsEnabledProperty = DependencyProperty.RegisterAttached("TrackIsEnabled", typeof(ITrackIsEnabled), typeof(InputBindingExtensions), new FrameworkPropertyMetadata(defaultValue: null, OnTrackIsEnabledChanged));
	public static void SetTrackIsEnabled(UIElement element, ITrackIsEnabled value) => element.SetValue(TrackIsEnabledProperty, value);
	public static ITrackIsEnabled GetTrackIsEnabled(UIElement element) => (ITrackIsEnabled)element.GetValue(TrackIsEnabledProperty);

	private static void OnTrackIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not FrameworkElement fe) return;

		// Handlers come off before going back on, so changing the tracker never doubles them.
		// Clearing the property leaves none attached, and the old tracker keeps its last value.
		fe.IsEnabledChanged -= OnIsEnabledPropertyChanged;
		fe.IsVisibleChanged -= OnIsEnabledPropertyChanged;

		if (e.NewValue is ITrackIsEnabled _)
		{
			fe.IsEnabledChanged += OnIsEnabledPropertyChanged;
			fe.IsVisibleChanged += OnIsEnabledPropertyChanged;
			UpdateIsEnabled(fe);
		}
	}
	
	private static void OnIsEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		if (sender is not FrameworkElement fe) return;
		UpdateIsEnabled(fe);
	}

	private static void UpdateIsEnabled(FrameworkElement fe)
	{
		var ite = GetTrackIsEnabled(fe);
		if (ite != null)
		{
			// Example: an enabled element inside a collapsed parent has IsVisible false, so the
			// tracker receives false.
			ite.IsEnabled = fe.IsEnabled && fe.IsVisible;
		}
	}

	private static void OnAttachedBindingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not FrameworkElement fe) return;
		fe.UpdateInputBindings();
	}

	private static void OnShortcutCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is not FrameworkElement fe) return;
		fe.UpdateInputBindings();
	}

	private static void UpdateInputBindings(this FrameworkElement fe)
	{
		// Clearing first also drops bindings added to the element by any other means, and the
		// rebuild runs whether or not the element has loaded.
		fe.InputBindings.Clear();
		fe.InputBindings.AddRangeIfNotEmpty(fe.FromAttachedBindings());
		fe.InputBindings.AddRangeIfNotEmpty(fe.FromShortcutCommands());
	}

	private static void AddRangeIfNotEmpty(this InputBindingCollection collection, IEnumerable<InputBinding>? bindings)
	{
		if (bindings is null) return;

		// ToList enumerates the lazy query once, and an empty result is skipped rather than passed
		// to AddRange.
		var bindingList = bindings.ToList();
		if (bindingList.Count > 0)
		{
			collection.AddRange(bindingList);
		}
	}
	
	private static IEnumerable<InputBinding>? FromAttachedBindings(this FrameworkElement fe)
	{
		var attachedBindings = GetAttachedBindings(fe);
		return attachedBindings?.OfType<InputBinding>();
	}

	private static IEnumerable<InputBinding>? FromShortcutCommands(this FrameworkElement fe)
	{
		var shortcutCommands = GetShortcutCommands(fe);
		// Shortcuts that fail to parse become null and are filtered out. The null-forgiving
		// operator only tells the compiler that the remaining elements are non-null.
		return shortcutCommands?.OfType<ShortcutCommand>().Select(x => x.ToInputBinding()).Where(x => x is not null)!;
	}

	public static InputBinding? ToInputBinding(this ShortcutCommand shortcutCommand)
	{
		var keyGesture = StringToKeyGesture(shortcutCommand.Shortcut);
		if (keyGesture is null) return null;

		return new InputBinding(shortcutCommand.Command, keyGesture);
	}

	public static KeyGesture? StringToKeyGesture(string? shortcut)
	{
		var keyGestureConverter = new KeyGestureConverter();
		try
		{
			// The as-cast gives null for any converted value that is not a KeyGesture, and the two
			// caught exception types also map to null.
			return keyGestureConverter.ConvertFromString(shortcut) as KeyGesture;
		}
		catch (Exception e) when (e is NotSupportedException or ArgumentException)
		{
			return null;
		}
	}
	public static KeyGesture? ShortcutToKeyGesture(CommonShortcut sc)
	{
		var keyGestureConverter = new KeyGestureConverter();
		var definition = sc.GetGestureDefinition();
		// Unlike StringToKeyGesture, nothing is caught here, so a definition that the converter
		// rejects throws to the caller.
		return keyGestureConverter.ConvertFromString(definition) as KeyGesture;
	}
}
