/*
 * Constructs a user control whose whole code-behind job is loading its XAML.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task

using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadCommentsView : UserControl
{
	public CadCommentsView()
	{
		InitializeComponent();
	}
}
