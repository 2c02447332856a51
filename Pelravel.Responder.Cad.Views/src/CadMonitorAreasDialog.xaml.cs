/*
 * Builds a dialog's user control; the constructor just loads its XAML markup.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadMonitorAreasDialog : UserControl
{
	public CadMonitorAreasDialog()
	{
		InitializeComponent();
	}
}
