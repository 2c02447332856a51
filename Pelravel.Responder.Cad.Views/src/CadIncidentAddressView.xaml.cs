/*
 * A user control whose constructor only loads its XAML markup and nothing more.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task

using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentAddressView : UserControl
{
	public CadIncidentAddressView()
	{
		InitializeComponent();
	}
}
