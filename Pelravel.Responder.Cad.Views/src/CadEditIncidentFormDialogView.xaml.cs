/*
 * Builds the user control by loading its XAML markup; any fields and bindings are declared in that
 * markup.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels;

namespace Pelravel.Responder.Cad.Views;

public partial class CadEditIncidentFormDialogView : UserControl
{
	public CadEditIncidentFormDialogView()
	{
		InitializeComponent();
	}
}
