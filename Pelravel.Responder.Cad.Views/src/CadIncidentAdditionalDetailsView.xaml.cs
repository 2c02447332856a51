/*
 * Loads this details control's XAML markup on construction and adds no code-behind logic.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentAdditionalDetailsView : UserControl
{
	public CadIncidentAdditionalDetailsView()
	{
		InitializeComponent();
	}
}
