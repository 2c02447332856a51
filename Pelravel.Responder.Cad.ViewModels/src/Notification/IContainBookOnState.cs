namespace Pelravel.Responder.Cad.ViewModels.Notification
{
	/// <summary>
	/// Indicates something that has a book on state.
	/// </summary>
	public interface IContainBookOnState
	{
		/// <summary>
		/// Gets the book on state.
		/// </summary>
		ICadBookOnStateViewModel BookOnState { get; }
	}
}
