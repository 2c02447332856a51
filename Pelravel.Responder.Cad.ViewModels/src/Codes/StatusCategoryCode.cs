using System.Runtime.Serialization;

namespace Pelravel.Responder.Cad.ViewModels.Codes
{
	/// <summary>
	/// Describes the various dispatch category codes used by the CAD interface.
	/// For details, see COTS specification for the RESPONSE purum interface,
	/// referenced code tables, and Code List FX2.
	/// </summary>
	/// <remarks>This used to be a purum reference, but now it gets used for more, and so
	/// needed to move.</remarks>
	public enum StatusCategoryCode
	{
		/// <summary>
		/// Corresponds to purum StatusCategoryCode.None, meaning it hasn't been specified.
		/// </summary>
		[EnumMember(Value = null)]
		None,

		/// <summary>
		/// Corresponds to purum StatusCategoryCode.Enroute, meaning that they have been
		/// assigned to the incident, and are leaving their post and heading to the incident.
		/// </summary>
		[EnumMember(Value = "Enroute")]
		Enroute,

		/// <summary>
		/// Corresponds to purum StatusCategoryCode.Arrived, meaning that they have arrived
		/// at the incident and are working it.
		/// </summary>
		[EnumMember(Value = "At Scene")]
		Arrived,

		/// <summary>
		/// Corresponds to purum StatusCategoryCode.Clear, meaning that they are done
		/// working the incident.
		/// </summary>
		[EnumMember(Value = "Clear")]
		Clear,
	}
}
