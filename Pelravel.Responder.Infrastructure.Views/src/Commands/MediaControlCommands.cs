/*
 * Defines routed commands for play and pause, seeking, muting, moving between media items, zooming
 * and panning, and pairs each with a key gesture built once from a shared shortcut table. Two
 * families of extension methods wire them up. The Add...InputBinding methods map a gesture to its
 * command on an element, and the Add...CommandBinding methods attach the handler that runs when
 * that command reaches an element. A key press raises a command only inside an element that has
 * its input binding, and the command is handled only by an element on its route that has the
 * matching command binding, so a shortcut does something only when both are in place.
 */
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Commands
{
	public static class MediaControlCommands
	{
		/// <summary>
		/// These commands are created without gestures of their own, so their shortcuts take effect
		/// only through the input bindings added below.
		/// </summary>
		public static RoutedCommand PlayPauseCommand { get; }
		public static RoutedCommand SeekBackwardsCommand { get; }
		public static RoutedCommand SeekForwardsCommand { get; }
		public static RoutedCommand MuteCommand { get; }
		public static RoutedCommand PrevMediaItemCommand { get; }
		public static RoutedCommand NextMediaItemCommand { get; }
		public static RoutedCommand ZoomInCommand { get; }
		public static RoutedCommand ZoomOutCommand { get; }
		public static RoutedCommand ResetZoomCommand { get; }
		public static RoutedCommand PanLeftCommand { get; }
		public static RoutedCommand PanRightCommand { get; }
		public static RoutedCommand PanUpCommand { get; }
		public static RoutedCommand PanDownCommand { get; }

		/// <summary>
		/// Each gesture is built once, and the same instance is shared by every element that adds
		/// the matching input binding.
		/// </summary>
		public static InputGesture PlayPauseGesture { get; }
		public static InputGesture SeekBackwardsGesture { get; }
		public static InputGesture SeekForwardsGesture { get; }
		public static InputGesture MuteGesture { get; }
		public static InputGesture PrevMediaItemGesture { get; }
		public static InputGesture NextMediaItemGesture { get; }
		public static InputGesture ZoomInGesture { get; }
		public static InputGesture ZoomOutGesture { get; }
		public static InputGesture ResetZoomGesture { get; }
		public static InputGesture PanLeftGesture { get; }
		public static InputGesture PanRightGesture { get; }
		public static InputGesture PanUpGesture { get; }
		public static InputGesture PanDownGesture { get; }

		static MediaControlCommands()
		{
			// Bindings match commands by instance, so handlers must use these properties and not a
			// new RoutedCommand with the same name.
			PlayPauseCommand = new RoutedCommand(
				"PlayPause",
				typeof(MediaControlCommands));

			SeekBackwardsCommand = new RoutedCommand(
				"SeekBackwards",
				typeof(MediaControlCommands));

			SeekForwardsCommand = new RoutedCommand(
				"SeekForwards",
				typeof(MediaControlCommands));

			MuteCommand = new RoutedCommand(
				"Mute",
				typeof(MediaControlCommands));

			PrevMediaItemCommand = new RoutedCommand(
				"PrevMediaItem",
				typeof(MediaControlCommands));

			NextMediaItemCommand = new RoutedCommand(
				"NextMediaItem",
				typeof(MediaControlCommands));

			ZoomInCommand = new RoutedCommand(
				"ZoomIn",
				typeof(MediaControlCommands));

			ZoomOutCommand = new RoutedCommand(
				"ZoomOut",
				typeof(MediaControlCommands));

			ResetZoomCommand = new RoutedCommand(
				"ResetZoom",
				typeof(MediaControlCommands));

			PanLeftCommand = new RoutedCommand(
				"PanLeft",
				typeof(MediaControlCommands));

			PanRightCommand = new RoutedCommand(
				"PanRight",
				typeof(MediaControlCommands));

			PanUpCommand = new RoutedCommand(
				"PanUp",
				typeof(MediaControlCommands));

			PanDownCommand = new RoutedCommand(
				"PanDown",
				typeof(MediaControlCommands));

			// The static constructor runs before any member is first used, so every extension
			// method sees these commands and gestures already assigned. Each gesture is converted
			// from a CommonShortcut entry by ShortcutToKeyGesture.
			PlayPauseGesture = Util.Shortcut.CommonShortcut.PlayPause.ShortcutToKeyGesture();
			SeekBackwardsGesture = Util.Shortcut.CommonShortcut.SeekBackwards.ShortcutToKeyGesture();
			SeekForwardsGesture = Util.Shortcut.CommonShortcut.SeekForwards.ShortcutToKeyGesture();
			MuteGesture = Util.Shortcut.CommonShortcut.Mute.ShortcutToKeyGesture();
			PrevMediaItemGesture = Util.Shortcut.CommonShortcut.PrevMediaItem.ShortcutToKeyGesture();
			NextMediaItemGesture = Util.Shortcut.CommonShortcut.NextMediaItem.ShortcutToKeyGesture();
			ZoomInGesture = Util.Shortcut.CommonShortcut.ZoomIn.ShortcutToKeyGesture();
			ZoomOutGesture = Util.Shortcut.CommonShortcut.ZoomOut.ShortcutToKeyGesture();
			ResetZoomGesture = Util.Shortcut.CommonShortcut.ResetZoom.ShortcutToKeyGesture();
			PanLeftGesture = Util.Shortcut.CommonShortcut.PanLeft.ShortcutToKeyGesture();
			PanRightGesture = Util.Shortcut.CommonShortcut.PanRight.ShortcutToKeyGesture();
			PanUpGesture = Util.Shortcut.CommonShortcut.PanUp.ShortcutToKeyGesture();
			PanDownGesture = Util.Shortcut.CommonShortcut.PanDown.ShortcutToKeyGesture();
		}

		/// <summary>
		/// Each call adds a new InputBinding, so calling it twice on one element adds two bindings
		/// for the same gesture.
		/// </summary>
		public static void AddPlayPauseInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PlayPauseCommand, PlayPauseGesture));
		}

		/// <summary>
		/// The seek input bindings only raise the commands; how far to seek is left to the handler
		/// attached through AddSeekBackwardsCommandBinding or AddSeekForwardsCommandBinding.
		/// </summary>
		public static void AddSeekBackwardsInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(SeekBackwardsCommand, SeekBackwardsGesture));
		}

		public static void AddSeekForwardsInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(SeekForwardsCommand, SeekForwardsGesture));
		}

		public static void AddMuteInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(MuteCommand, MuteGesture));
		}

		/// <summary>
		/// The zoom input bindings pair with the zoom command bindings further down. Without a
		/// matching command binding on the route, the key press has no effect.
		/// </summary>
		public static void AddZoomInInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(ZoomInCommand, ZoomInGesture));
		}

		public static void AddZoomOutInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(ZoomOutCommand, ZoomOutGesture));
		}

		public static void AddResetZoomInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(ResetZoomCommand, ResetZoomGesture));
		}

		/// <summary>
		/// Binds PanLeftGesture to PanLeftCommand; it pairs with AddPanLeftCommandBinding.
		/// </summary>
		public static void AddPaneLeftInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PanLeftCommand, PanLeftGesture));
		}

		public static void AddPanRightInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PanRightCommand, PanRightGesture));
		}

		public static void AddPanUpInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PanUpCommand, PanUpGesture));
		}

		public static void AddPanDownInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PanDownCommand, PanDownGesture));
		}

		/// <summary>
		/// Previous and next item bindings raise PrevMediaItemCommand and NextMediaItemCommand with
		/// no parameter, so the handler has to work out the current item itself.
		/// </summary>
		public static void AddPrevMediaItemInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(PrevMediaItemCommand, PrevMediaItemGesture));
		}

		public static void AddNextMediaItemInputBinding(this FrameworkElement fe)
		{
			fe.InputBindings.Add(new InputBinding(NextMediaItemCommand, NextMediaItemGesture));
		}

		/// <summary>
		/// Command bindings carry only an Executed handler. With no CanExecute handler, WPF treats
		/// the command as executable wherever this binding is reached.
		/// </summary>
		public static void AddPlayPauseCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PlayPauseCommand, executed));
		}

		public static void AddSeekBackwardsCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(SeekBackwardsCommand, executed));
		}

		public static void AddSeekForwardsCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(SeekForwardsCommand, executed));
		}

		public static void AddMuteCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(MuteCommand, executed));
		}

		/// <summary>
		/// The zoom handlers receive the routed event arguments; because the input bindings pass no
		/// parameter, e.Parameter is null for key presses.
		/// </summary>
		public static void AddZoomInCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(ZoomInCommand, executed));
		}

		public static void AddZoomOutCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(ZoomOutCommand, executed));
		}

		public static void AddResetZoomCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(ResetZoomCommand, executed));
		}

		/// <summary>
		/// The pan command bindings are what the gestures from ArrowLeft, ArrowRight, ArrowUp and
		/// ArrowDown end up calling once the command reaches this element.
		/// </summary>
		public static void AddPanLeftCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PanLeftCommand, executed));
		}

		public static void AddPanRightCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PanRightCommand, executed));
		}

		public static void AddPanUpCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PanUpCommand, executed));
		}

		public static void AddPanDownCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PanDownCommand, executed));
		}

		/// <summary>
		/// Like the other command bindings, each call adds another binding, so adding the same
		/// handler twice makes both bindings match the command.
		/// </summary>
		public static void AddPrevMediaItemCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(PrevMediaItemCommand, executed));
		}

		public static void AddNextMediaItemCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(NextMediaItemCommand, executed));
		}
	}
}
