namespace Pelravel.Responder.Cad.ViewModels.Dialogs
{
	/// <summary>
	/// Holds useful tag names for dialogs that do something with CAD.
	/// </summary>
	public static class CadTags
	{
		/// <summary>
		/// Indicates that we are showing dialog to take some sort of action on CAD.
		/// </summary>
		public const string DialogTag = "CadDialogTag";
	}
}
