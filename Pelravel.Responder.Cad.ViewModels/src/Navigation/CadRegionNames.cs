namespace Pelravel.Responder.Cad.ViewModels.Navigation
{
	/// <summary>
	/// Holds the names of regions to be registered into Prism.
	/// </summary>
	public static class CadRegionNames
	{
		/// <summary>
		/// Specifies a region where to stick the CAD main stuff.
		/// </summary>
		public const string CadMainRegion = "CadMainRegion";

		/// <summary>
		/// Specifies a region where to stick the CAD incident details view.
		/// </summary>
		public const string CadIncidentDetailRegion = "CadIncidentDetailRegion";

		/// <summary>
		/// Specifies a region where to stick the CAD status dialog view.
		/// </summary>
		public const string CadStatusDialogRegion = "CadStatusDialogRegion";
	}
}
