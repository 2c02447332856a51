/*
 * Describes one pop-up notice through init-only properties, so a caller builds a ToastConfig with
 * an object initializer and it cannot be changed afterwards. Empty is the default struct value:
 * both keys and the close action are null, IsSingleton is false, there is no button and
 * AutoDismissPeriod is null. ToastNotificationButton pairs the text shown on the notice with the
 * ICommand that runs when it is pressed. Its second constructor takes delegates that receive the
 * IToastNotification, wraps them in an ActionCommand<IToastNotification> and chains to the first
 * constructor, so both ways of building a button end with the same two properties set.
 */
using System;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications
{
	/// <summary>
	/// Defines the configuration of a <see cref="IToastNotification"/>
	/// </summary>
	public struct ToastConfig
	{
		/// <summary>
		/// Gets the default <see cref="ToastConfig"/>
		/// </summary>
		public static ToastConfig Empty => new ToastConfig();

		/// <summary>
		/// Gets/Inits the key of the <see cref="IToastNotification"/>
		/// </summary>
		public string Key { get; init; }

		/// <summary>
		/// Gets/Inits the group key of the <see cref="IToastNotification"/>
		/// </summary>
		public string GroupKey { get; init; }

		/// <summary>
		/// Gets/Inits whether a <see cref="IToastNotification"/> is a singleton
		/// </summary>
		public bool IsSingleton { get; init; }

		/// <summary>
		/// Gets/Inits the <see cref="ToastNotificationButton"/> if one should be used
		/// </summary>
		public ToastNotificationButton Button { get; init; }

		/// <summary>
		/// Gets/Inits the <see cref="TimeSpan"/> for how long a <see cref="IToastNotification"/> should be shown for if it shouldn't manually be dismissed
		/// </summary>
		public TimeSpan? AutoDismissPeriod { get; init; }

		/// <summary>
		/// Gets/Inits the <see cref="Action"/> to invoke when the Close button is invoked on a <see cref="IToastNotification"/>
		/// </summary>
		/// <remarks>Invoking this is not required to clear the <see cref="IToastNotification"/></remarks>
		public Action CloseButtonAction { get; init; }
	}

	/// <summary>
	/// A wrapper class around an <see cref="ICommand"/> with content that is shown on a <see cref="IToastNotification"/>
	/// </summary>
	public class ToastNotificationButton
	{
		/// <summary>
		/// Creates a new instance of <see cref="ToastNotificationButton"/>
		/// </summary>
		/// <param name="content">The content to display in the <see cref="IToastNotification"/></param>
		/// <param name="command">The <see cref="ICommand"/> to invoke</param>
		public ToastNotificationButton(string content, ICommand command)
		{
			// Every ToastNotificationButton passes through this constructor, because the delegate
			// overload builds its command first and then chains here. Content is stored exactly as
			// given, with no trimming or check.
			Content = content;
			// The command is stored as given and is not checked, so a null command passed directly
			// stays null on the button.
			Command = command;
		}

		/// <summary>
		/// Creates a new instance of <see cref="ToastNotificationButton"/>
		/// </summary>
		/// <param name="content">The content to display in the <see cref="IToastNotification"/></param>
		/// <param name="executeAction">The <see cref="Action{T}"/> to invoke when the button is clicked</param>
		/// <param name="canExecuteFunc">An optional <see cref="Func{TResult}"/> to test whether the button can be clicked</param>
		public ToastNotificationButton(string content, Action<IToastNotification> executeAction,
			Func<IToastNotification, bool> canExecuteFunc = null)
			: this(content, new ActionCommand<IToastNotification>(executeAction, canExecuteFunc))
		{
		}

		/// <summary>
		/// Gets the content of the <see cref="ToastNotificationButton"/>
		/// </summary>
		public string Content { get; }

		/// <summary>
		/// Gets the <see cref="ICommand"/> that the <see cref="ToastNotificationButton"/> will invoke
		/// </summary>
		public ICommand Command { get; }
	}
}
