/*
 * Defines the routed commands for media playback, stepping between items, zooming and panning,
 * each with a key gesture taken from the shared shortcut definitions. Extension methods wire an
 * element for one command in two halves. An input binding turns the gesture into the command while
 * keyboard input passes through the element, and a command binding runs a handler when the command
 * reaches it. An element usually needs both halves, or the input half on a descendant of the
 * element that holds the command half.
 */
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Commands;

public static class MediaControlCommands
{
    /// <summary>
    /// Each command is a single static instance created once. Bindings match by that instance, not
    /// by the name string, so the input side and the command side must use the same property.
    /// </summary>
    public static RoutedCommand PlayPauseCommand { get; } = new("PlayPause", typeof(MediaControlCommands));
    public static RoutedCommand SeekBackwardsCommand { get; } = new("SeekBackwards", typeof(MediaControlCommands));
    public static RoutedCommand SeekForwardsCommand { get; } = new("SeekForwards", typeof(MediaControlCommands));
    public static RoutedCommand MuteCommand { get; } = new("Mute", typeof(MediaControlCommands));
    /// <summary>
    /// PrevMediaItem and NextMediaItem have gestures below but no Add helpers in this class, so
    /// binding them means creating the InputBinding and CommandBinding by hand.
    /// </summary>
    public static RoutedCommand PrevMediaItemCommand { get; } = new("PrevMediaItem", typeof(MediaControlCommands));
    public static RoutedCommand NextMediaItemCommand { get; } = new("NextMediaItem", typeof(MediaControlCommands));
    public static RoutedCommand ZoomInCommand { get; } = new("ZoomIn", typeof(MediaControlCommands));
    public static RoutedCommand ZoomOutCommand { get; } = new("ZoomOut", typeof(MediaControlCommands));
    public static RoutedCommand ResetZoomCommand { get; } = new("ResetZoom", typeof(MediaControlCommands));
    public static RoutedCommand PanLeftCommand { get; } = new("PanLeft", typeof(MediaControlCommands));
    public static RoutedCommand PanRightCommand { get; } = new("PanRight", typeof(MediaControlCommands));
    public static RoutedCommand PanUpCommand { get; } = new("PanUp", typeof(MediaControlCommands));
    public static RoutedCommand PanDownCommand { get; } = new("PanDown", typeof(MediaControlCommands));

    /// <summary>
    /// Each gesture is converted once, when the class is first used. Every later access returns
    /// that same object, so one gesture instance is shared by all the bindings built from it.
    /// </summary>
    public static InputGesture PlayPauseGesture { get; } = Util.Shortcut.CommonShortcut.PlayPause.ShortcutToKeyGesture();
    public static InputGesture SeekBackwardsGesture { get; } = Util.Shortcut.CommonShortcut.SeekBackwards.ShortcutToKeyGesture();
    public static InputGesture SeekForwardsGesture { get; } = Util.Shortcut.CommonShortcut.SeekForwards.ShortcutToKeyGesture();
    public static InputGesture MuteGesture { get; } = Util.Shortcut.CommonShortcut.Mute.ShortcutToKeyGesture();
    public static InputGesture PrevMediaItemGesture { get; } = Util.Shortcut.CommonShortcut.PrevMediaItem.ShortcutToKeyGesture();
    public static InputGesture NextMediaItemGesture { get; } = Util.Shortcut.CommonShortcut.NextMediaItem.ShortcutToKeyGesture();
    public static InputGesture ZoomInGesture { get; } = Util.Shortcut.CommonShortcut.ZoomIn.ShortcutToKeyGesture();
    public static InputGesture ZoomOutGesture { get; } = Util.Shortcut.CommonShortcut.ZoomOut.ShortcutToKeyGesture();
    public static InputGesture ResetZoomGesture { get; } = Util.Shortcut.CommonShortcut.ResetZoom.ShortcutToKeyGesture();
    public static InputGesture PanLeftGesture { get; } = Util.Shortcut.CommonShortcut.PanLeft.ShortcutToKeyGesture();
    public static InputGesture PanRightGesture { get; } = Util.Shortcut.CommonShortcut.PanRight.ShortcutToKeyGesture();
    public static InputGesture PanUpGesture { get; } = Util.Shortcut.CommonShortcut.PanUp.ShortcutToKeyGesture();
    public static InputGesture PanDownGesture { get; } = Util.Shortcut.CommonShortcut.PanDown.ShortcutToKeyGesture();

    /// <summary>
    /// Every call adds a new binding, so calling it twice on one element registers the gesture
    /// twice. The gesture fires only when key input is routed through fe, that is, when fe or
    /// something inside it has keyboard focus.
    /// </summary>
    public static void AddPlayPauseInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(PlayPauseCommand, PlayPauseGesture));
    public static void AddSeekBackwardsInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(SeekBackwardsCommand, SeekBackwardsGesture));
    public static void AddSeekForwardsInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(SeekForwardsCommand, SeekForwardsGesture));
    public static void AddMuteInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(MuteCommand, MuteGesture));
    public static void AddZoomInInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(ZoomInCommand, ZoomInGesture));
    public static void AddZoomOutInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(ZoomOutCommand, ZoomOutGesture));
    public static void AddResetZoomInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(ResetZoomCommand, ResetZoomGesture));
    public static void AddPaneLeftInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(PanLeftCommand, PanLeftGesture));
    public static void AddPanRightInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(PanRightCommand, PanRightGesture));
    public static void AddPanUpInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(PanUpCommand, PanUpGesture));
    public static void AddPanDownInputBinding(this FrameworkElement fe) => fe.InputBindings.Add(new InputBinding(PanDownCommand, PanDownGesture));

    /// <summary>
    /// A CommandBinding with only an Executed handler reports the command as executable, so
    /// matching buttons and gestures are enabled wherever the command routes to fe. The handler
    /// runs when the command is raised on fe or bubbles up from inside it.
    /// </summary>
    public static void AddPlayPauseCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(PlayPauseCommand, executed));
    public static void AddSeekBackwardsCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(SeekBackwardsCommand, executed));
    public static void AddSeekForwardsCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(SeekForwardsCommand, executed));
    public static void AddMuteCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(MuteCommand, executed));
    public static void AddZoomInCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(ZoomInCommand, executed));
    public static void AddZoomOutCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(ZoomOutCommand, executed));
    public static void AddResetZoomCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(ResetZoomCommand, executed));
    public static void AddPanLeftCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(PanLeftCommand, executed));
    public static void AddPanRightCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(PanRightCommand, executed));
    public static void AddPanUpCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(PanUpCommand, executed));
    /// <summary>
    /// As with the input bindings, each call adds another binding and nothing here removes them.
    /// They stay on the element unless they are taken out of its CommandBindings.
    /// </summary>
    public static void AddPanDownCommandBinding(this FrameworkElement fe, ExecutedRoutedEventHandler executed) => fe.CommandBindings.Add(new CommandBinding(PanDownCommand, executed));
}
