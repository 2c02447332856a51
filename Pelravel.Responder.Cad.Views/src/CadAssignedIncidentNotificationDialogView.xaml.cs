/*
 * Constructs the dialog's control by loading its XAML, where all its content and bindings live.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task

using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadAssignedIncidentNotificationDialogView : UserControl
{
	public CadAssignedIncidentNotificationDialogView()
	{
		InitializeComponent();
	}
}
