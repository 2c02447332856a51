/*
 * Constructing the card control loads its XAML markup, which defines everything it displays.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentCardView : UserControl
{
	public CadIncidentCardView()
	{
		InitializeComponent();
	}
}
