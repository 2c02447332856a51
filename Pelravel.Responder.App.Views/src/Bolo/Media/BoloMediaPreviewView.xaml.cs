/*
 * Code-behind that only loads this view's XAML-defined content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Bolo.Media;



public partial class BoloMediaPreviewView : UserControl
{
    public BoloMediaPreviewView()
    {
        InitializeComponent();
    }    
}
