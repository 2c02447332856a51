/*
 * Code-behind whose constructor only loads its markup, which lays out the people or vehicles tab.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class InvolvementsMasterView : UserControl
{
    public InvolvementsMasterView()
    {
        InitializeComponent();
    }
}
