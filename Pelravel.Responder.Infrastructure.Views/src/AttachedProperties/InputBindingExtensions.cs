/*
 * Builds a control's InputBindings from two attached sources: a collection of ready InputBindings,
 * and a list of ShortcutCommand objects whose shortcut strings are parsed into key gestures. A
 * change to either source rebuilds the whole collection, waiting until the element has loaded.
 * TrackIsEnabled separately pushes whether the control is both enabled and visible into a
 * view-model object. ExecuteShortcutCommand runs a shortcut's command by matching its text,
 * without any key press.
 */
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class InputBindingExtensions
{
    #region AttachedBindings

    public static readonly DependencyProperty AttachedBindingsProperty = DependencyProperty.RegisterAttached(
        "AttachedBindings", typeof(InputBindingCollection), typeof(InputBindingExtensions),
        new FrameworkPropertyMetadata(null, OnAttachedBindingsChanged));

    public static void SetAttachedBindings(UIElement element, InputBindingCollection value)
    {
        element.SetValue(AttachedBindingsProperty, value);
    }

    public static InputBindingCollection GetAttachedBindings(UIElement element)
    {
        return (InputBindingCollection)element.GetValue(AttachedBindingsProperty);
    }

    #endregion

    #region ShortcutCommands

    public static readonly DependencyProperty ShortcutCommandsProperty = DependencyProperty.RegisterAttached(
        "ShortcutCommands", typeof(IList), typeof(InputBindingExtensions),
        new FrameworkPropertyMetadata(null, OnShortcutCommandsChanged));

    public static void SetShortcutCommands(UIElement element, IList value)
    {
        element.SetValue(ShortcutCommandsProperty, value);
    }

    public static IList GetShortcutCommands(UIElement element)
    {
        return (IList)element.GetValue(ShortcutCommandsProperty);
    }

    #endregion

    #region TrackIsEnabled Property

    public static readonly DependencyProperty TrackIsEnabledProperty = DependencyProperty.RegisterAttached(
        "TrackIsEnabled", typeof(ITrackIsEnabled), typeof(InputBindingExtensions),
        new FrameworkPropertyMetadata(null, OnTrackIsEnabledChanged));

    private static void OnTrackIsEnabledChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement fe)
        {
            fe.IsEnabledChanged -= OnIsEnabledPropertyChanged;
            fe.IsVisibleChanged -= OnIsEnabledPropertyChanged;
            // Handlers come off first, so switching trackers or clearing the property leaves at
            // most one subscription; a new tracker is updated at once.
            if (e.NewValue is ITrackIsEnabled)
            {
                fe.IsEnabledChanged += OnIsEnabledPropertyChanged;
                fe.IsVisibleChanged += OnIsEnabledPropertyChanged;
                UpdateIsEnabled(fe);
            }
        }
    }

    private static void OnIsEnabledPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            UpdateIsEnabled(fe);
        }
    }

    private static void UpdateIsEnabled(FrameworkElement fe)
    {
        var trackIsEnabled = GetTrackIsEnabled(fe);

        if (trackIsEnabled != null)
        {
            // Visibility counts too: a control with IsEnabled true but IsVisible false writes
            // false.
            trackIsEnabled.IsEnabled = fe.IsEnabled && fe.IsVisible;
        }
    }

    public static void SetTrackIsEnabled(UIElement element, ITrackIsEnabled value)
    {
        element.SetValue(TrackIsEnabledProperty, value);
    }

    public static ITrackIsEnabled GetTrackIsEnabled(UIElement element)
    {
        return (ITrackIsEnabled)element.GetValue(TrackIsEnabledProperty);
    }

    #endregion

    #region Implementation

    private static void OnAttachedBindingsChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement fe)
        {
            fe.UpdateInputBindings();
        }
    }

    private static void OnShortcutCommandsChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement fe)
        {
            fe.UpdateInputBindings();
        }
    }

    private static void UpdateInputBindings(this FrameworkElement fe)
    {
        if (fe.IsLoaded)
        {
            // Clearing first means the collection always holds exactly the two attached sources;
            // bindings added to InputBindings any other way are removed on every rebuild.
            fe.InputBindings.Clear();
            fe.InputBindings.AddRangeIfNotEmpty(fe.FromAttachedBindings());
            fe.InputBindings.AddRangeIfNotEmpty(fe.FromShortcutCommands());
        }
        else
        {
            // Before loading, the rebuild waits for the Loaded event, whose handler removes itself
            // and runs this method again.
            fe.Loaded += OnInputBindingElementLoaded;
        }
    }

    private static void OnInputBindingElementLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            fe.Loaded -= OnInputBindingElementLoaded;
            fe.UpdateInputBindings();
        }
    }

    private static void AddRangeIfNotEmpty(this InputBindingCollection collection, IEnumerable<InputBinding> bindings)
    {
        if (bindings != null)
        {
            // Materialized once, so the lazy query from FromShortcutCommands is enumerated only a
            // single time; an empty result adds nothing.
            var list = bindings.ToList();
            if (list.Count > 0)
            {
                collection.AddRange(list);
            }
        }
    }

    private static IEnumerable<InputBinding> FromAttachedBindings(this FrameworkElement fe)
    {
        return GetAttachedBindings(fe)?.OfType<InputBinding>();
    }

    private static IEnumerable<InputBinding> FromShortcutCommands(this FrameworkElement fe)
    {
        // OfType skips items in the list that are not ShortcutCommand, and shortcuts that do not
        // convert to a KeyGesture drop out as null.
        return GetShortcutCommands(fe)?.OfType<ShortcutCommand>().Select(x => x.ToInputBinding()).Where(x => x != null);
    }

    public static InputBinding ToInputBinding(this ShortcutCommand shortcutCommand)
    {
        var gesture = StringToKeyGesture(shortcutCommand.Shortcut);
        if (gesture != null)
        {
            return new InputBinding(shortcutCommand.Command, gesture);
        }

        return null;
    }

    public static KeyGesture StringToKeyGesture(string shortcut)
    {
        var keyGestureConverter = new KeyGestureConverter();
        // KeyGestureConverter parses text such as Ctrl+S into Key.S with ModifierKeys.Control; the
        // as-cast gives null for any other result type, and text that the converter rejects (or
        // none) gives null too.
        try
        {
            return keyGestureConverter.ConvertFromString(shortcut) as KeyGesture;
        }
        catch (Exception e) when (e is NotSupportedException or ArgumentException)
        {
            return null;
        }
    }

    public static KeyGesture ShortcutToKeyGesture(this Util.Shortcut.CommonShortcut sc)
    {
        var keyGestureConverter = new KeyGestureConverter();
        // Same parsing as StringToKeyGesture, applied to the text that the shortcut's
        // GetGestureDefinition returns.
        string gesture = sc.GetGestureDefinition();
        return keyGestureConverter.ConvertFromString(gesture) as KeyGesture;
    }

    #endregion

    public static void ExecuteShortcutCommand(this UIElement element, string gesture)
    {
        // Matching uses exact string equality on the shortcut text, so Ctrl+S does not match
        // ctrl+s. With duplicate shortcuts, only the first in the list runs. The command gets a
        // null parameter for both CanExecute and Execute, and nothing happens if the command is
        // null or cannot execute.
        var cmd = GetShortcutCommands(element)?.OfType<ShortcutCommand>().FirstOrDefault(x => x.Shortcut == gesture);
        if (cmd?.Command != null && cmd.Command.CanExecute(null))
        {
            cmd.Command.Execute(null);
        }
    }
}
