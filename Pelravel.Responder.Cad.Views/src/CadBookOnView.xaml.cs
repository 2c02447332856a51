/*
 * Creating this control just loads its XAML markup; nothing else happens in code-behind.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadBookOnView : UserControl
{
	public CadBookOnView()
	{
		InitializeComponent();
	}
}
