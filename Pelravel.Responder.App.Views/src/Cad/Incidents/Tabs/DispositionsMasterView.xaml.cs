/*
 * Code-behind whose constructor only loads its markup, which lays out the dispositions tab.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class DispositionsMasterView : UserControl
{
    public DispositionsMasterView()
    {
        InitializeComponent();
    }
}
