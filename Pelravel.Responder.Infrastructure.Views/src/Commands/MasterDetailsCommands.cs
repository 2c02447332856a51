/*
 * Defines one routed ShowDetail command and an extension method that attaches its Executed handler
 * to an element. Because the binding has no CanExecute handler, WPF reports the command as
 * executable wherever the binding is reached.
 */
using System.Windows;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Commands
{
	public static class MasterDetailsCommands
	{
		public static RoutedCommand ShowDetailCommand { get; }

		static MasterDetailsCommands()
		{
			ShowDetailCommand = new RoutedCommand(
				"ShowDetail",
				typeof(MasterDetailsCommands));
		}

		public static void AddShowDetailCommandBinding(
			this FrameworkElement fe,
			ExecutedRoutedEventHandler executed)
		{
			fe.CommandBindings.Add(new CommandBinding(ShowDetailCommand, executed));
		}
	}
}
