/*
 * Code-behind whose constructor only calls InitializeComponent to load its markup, which lays out
 * the reports tab.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class ReportsMasterView : UserControl
{
    public ReportsMasterView()
    {
        InitializeComponent();
    }
}
