/*
 * Code-behind that only loads this view's XAML-defined content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Bolo.Items;

public partial class BoloCardTemplate : UserControl
{
    public BoloCardTemplate() {
        InitializeComponent();
    }
}
