/*
 * Builds the details view for an assigned unit from markup. The constructor only calls
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
  /// <summary>
  /// Interaction logic for AssignedUnitsDetailsView.xaml
  /// </summary>
  public partial class AssignedUnitsDetailsView : UserControl
  {
    public AssignedUnitsDetailsView()
    {
      this.InitializeComponent();
    }
  }
}
