/*
 * Defines back and close routed commands with gestures from the shared shortcut definitions.
 * Extension methods put the gesture-to-command input binding and the command-to-handler binding on
 * an element.
 */
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Commands;

public static class NavigationControlCommands
{
    /// <summary>
    /// The names carry a Navigation prefix, but bindings match the command instance rather than its
    /// name, so these never collide with same-named commands elsewhere.
    /// </summary>
    public static RoutedCommand BackCommand { get; } = new("NavigationBack", typeof(NavigationControlCommands));
    public static RoutedCommand CloseCommand { get; } = new("NavigationClose", typeof(NavigationControlCommands));
    
    public static InputGesture BackGesture { get; } = Util.Shortcut.CommonShortcut.Back.ShortcutToKeyGesture();
    public static InputGesture CloseGesture { get; } = Util.Shortcut.CommonShortcut.Close.ShortcutToKeyGesture();
    
    public static void AddBackInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(BackCommand, BackGesture));
    public static void AddCloseInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(CloseCommand, CloseGesture));

    public static void AddBackCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(BackCommand, executed));
    public static void AddCloseCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(CloseCommand, executed));
}
