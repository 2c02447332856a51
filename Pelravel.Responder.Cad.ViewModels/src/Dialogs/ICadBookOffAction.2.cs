using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs
{
	/// <summary>
	/// This type captures a typical action that involves booking off.
	/// </summary>
	/// <remarks>This allows <see cref="Notification.CadBookOnStateViewModel"/> to decide
	/// whether to show a book off request when the user asks to book off.</remarks>
	public interface ICadBookOffAction : IDestructible
	{
		/// <summary>
		/// Gets the label for this action.
		/// </summary>
		public object Label { get; }

		/// <summary>
		/// Gets the tool tip for this action.
		/// </summary>
		public string Tooltip { get; }

		/// <summary>
		/// Gets the command to execute to do the action.
		/// </summary>
		public ActionCommand Command { get; }

		/// <summary>
		/// Queries whether we are currently able to book off.
		/// </summary>
		/// <returns><c>true</c> if are able to book off, else <c>false</c>.</returns>
		/// <remarks>This could be relevant to whether we're connected, or there are
		/// outstanding incidents, etc.</remarks>
		public bool CanBookOff();

		/// <summary>
		/// Confirms that the user wants to book off.
		/// </summary>
		/// <remarks>Call this confirm that they want to go off duty.</remarks>
		public void ConfirmBookOff();
	}
}
