/*
 * Loads one control's XAML markup on construction; the code-behind holds no other logic.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task

using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadCommentSingleView : UserControl
{
	public CadCommentSingleView()
	{
		InitializeComponent();
	}
}
