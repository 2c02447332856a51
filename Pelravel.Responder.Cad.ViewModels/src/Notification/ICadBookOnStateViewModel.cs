using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Notification
{
	/// <summary>
	/// This type captures the state of whether the current user is booked on
	/// (i.e. on duty).
	/// </summary>
	public interface ICadBookOnStateViewModel
	{
		/// <summary>
		/// Indicates that the booked on state changed.
		/// </summary>
		event EventHandler StateChanged;

		/// <summary>
		/// Gets the title that we'd show for the book on state.
		/// </summary>
		public string Title { get; }

		/// <summary>
		/// Gets whether we're in the middle of booking on.
		/// </summary>
		public bool IsBusy { get; }

		/// <summary>
		/// Gets whether the user is booked on.
		/// </summary>
		public bool IsBookedOn { get; }

		/// <summary>
		/// Gets whether we can book on.
		/// </summary>
		public bool CanBookOn { get; }

		/// <summary>
		/// Gets a command to let the user book on or off.
		/// </summary>
		public ActionCommand BookOnCommand { get; }
	}
}
