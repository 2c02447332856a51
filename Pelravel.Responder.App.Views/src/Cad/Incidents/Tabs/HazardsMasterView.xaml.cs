/*
 * Code-behind whose constructor loads markup that docks a detail bar above a sticky-header hazards
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class HazardsMasterView : UserControl
{
    public HazardsMasterView()
    {
        InitializeComponent();
    }
}
