/*
 * Defines back and close routed commands with keyboard gestures, plus extension methods that
 * attach them to an element. An input binding makes the gesture raise the command, and a command
 * binding supplies the handler. Because routed commands bubble up from the focused element, the
 * two bindings can sit on different elements of one tree.
 */
using System.Windows;
using System.Windows.Input;

using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Commands;

public static class NavigationControlCommands
{
  public static RoutedCommand BackCommand { get; } = new RoutedCommand("NavigationBack", typeof(NavigationControlCommands));
  public static RoutedCommand CloseCommand { get; } = new RoutedCommand("NavigationClose", typeof(NavigationControlCommands));

  public static InputGesture BackGesture { get; }
  public static InputGesture CloseGesture { get; }

  /// <summary>
  /// Builds both gestures once, on first use of the class, and every input binding shares them.
  /// </summary>
  static NavigationControlCommands()
  {
    BackGesture = CommonShortcut.Back.ShortcutToKeyGesture();
    CloseGesture = CommonShortcut.Close.ShortcutToKeyGesture();
  }

  public static void AddBackInputBinding(this FrameworkElement fe)
    => fe.InputBindings.Add(new InputBinding(BackCommand, BackGesture));

  public static void AddCloseInputBinding(this FrameworkElement fe)
    => fe.InputBindings.Add(new InputBinding(CloseCommand, CloseGesture));

  public static void AddBackCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed)
    => fe.CommandBindings.Add(new CommandBinding(BackCommand, executed));

  public static void AddCloseCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed)
    => fe.CommandBindings.Add(new CommandBinding(CloseCommand, executed));
}
