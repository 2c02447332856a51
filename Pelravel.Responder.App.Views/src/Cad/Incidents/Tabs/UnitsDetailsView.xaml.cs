/*
 * Code-behind whose constructor only loads its markup, which lays out a unit's details.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class UnitsDetailsView: UserControl
{
    public UnitsDetailsView()
    {
        InitializeComponent();
    }
}
