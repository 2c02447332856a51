#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentSummaryView : UserControl
{
	/// <summary>
	/// Builds the summary control by loading its XAML markup, with no extra code-behind.
	/// </summary>
	public CadIncidentSummaryView()
	{
		InitializeComponent();
	}
}
