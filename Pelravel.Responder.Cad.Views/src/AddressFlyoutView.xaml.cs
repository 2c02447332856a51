/*
 * Loads the control's XAML markup when constructed; the code-behind adds no further behaviour.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class AddressFlyoutView : UserControl
{
	public AddressFlyoutView()
	{
		InitializeComponent();
	}
}
