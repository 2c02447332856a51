namespace Pelravel.Responder.Cad.ViewModels.Navigation
{
	/// <summary>
	/// Defines parameter names that we use with Prism to share things between views.
	/// </summary>
	/// <remarks>Obviously, this class (and its consumers) assume that carrying a typed
	/// value through a string identifier isn't too error-prone.</remarks>
	public static class ParameterNames
	{
		/// <summary>
		/// Holds the name of a parameter that denotes some sort of CAD incident.
		/// </summary>
		/// <remarks>Can be a <see cref="CadIncidentViewModel"/>, or a
		/// <see cref="MonitorTag.CadMonitorIncidentViewModel"/>.</remarks>
		public const string Incident = "Incident";

		/// <summary>
		/// Holds the name of a parameter that denotes some sort of CAD unit.
		/// </summary>
		/// <remarks>Can be a <see cref="CadMonitorUnitViewModel"/>.</remarks>
		public const string Unit = "Unit";

		/// <summary>
		/// Holds a collection of dispositions when arriving at a CAD incident.
		/// </summary>
		public const string Dispositions = "Dispositions";

		/// <summary>
		/// Holds a list of options that we can select from.
		/// </summary>
		/// <remarks>This can be a list of times, dispositions, etc.</remarks>
		public const string Details = "Details";

		/// <summary>
		/// Holds the selected item from the <see cref="Details" /> list.
		/// </summary>
		public const string SelectedItem = "SelectedItem";

		/// <summary>
		/// Holds useful information to populate a status update dialog.
		/// </summary>
		public const string StatusUpdateInfo = "StatusUpdateInfo";

		/// <summary>
		/// Holds a vehicle model.
		/// </summary>
		public const string Model = "Model";

		/// <summary>
		/// Holds data about a vehicle.
		/// </summary>
		public const string VehicleData = "VehicleData";

		/// <summary>
		/// Holds a previous incident, if any, that was selected.
		/// </summary>
		public const string PreviousIncident = "PreviousIncident";
	}
}
