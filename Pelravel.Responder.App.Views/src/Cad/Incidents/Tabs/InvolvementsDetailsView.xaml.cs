/*
 * Code-behind whose constructor only calls InitializeComponent to load its markup, which lays out
 * a person's or vehicle's details.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class InvolvementsDetailsView : UserControl
{
    public InvolvementsDetailsView()
    {
        InitializeComponent();
    }
}
