/*
 * Loads the flyout control's XAML markup when created; no other logic runs here.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentDetailsFlyoutView : UserControl
{
	public CadIncidentDetailsFlyoutView()
	{
		InitializeComponent();
	}
}
