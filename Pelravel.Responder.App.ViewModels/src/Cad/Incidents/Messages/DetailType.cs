namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages
{
	/// <summary>
	/// Describes the different types of detail items that we might want info about.
	/// </summary>
	/// <remarks>This reflects the main types of message details.</remarks>
	public enum DetailType
	{
		/// <summary>
		/// A hazard detail.
		/// </summary>
		Hazard,

		/// <summary>
		/// A unit detail.
		/// </summary>
		Unit,

		/// <summary>
		/// A person detail.
		/// </summary>
		Person,

		/// <summary>
		/// A vehicle detail.
		/// </summary>
		Vehicle,
	}
}
