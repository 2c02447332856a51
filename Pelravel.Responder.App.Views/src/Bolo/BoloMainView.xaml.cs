/*
 * Code-behind that only loads this view's XAML-defined content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Bolo;

public partial class BoloMainView : UserControl
{
    public BoloMainView()
    {
        InitializeComponent();
    }
}
