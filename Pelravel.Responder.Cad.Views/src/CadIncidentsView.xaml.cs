#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentsView : UserControl
{
	/// <summary>
	/// Creating this control only loads its XAML markup into the new instance.
	/// </summary>
	public CadIncidentsView()
	{
		InitializeComponent();
	}
}
