/*
 * Builds the assigned units list tab from markup, with no added logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{

  public partial class AssignedUnitsMasterView : UserControl
  {
    public AssignedUnitsMasterView()
    {
      this.InitializeComponent();
    }

  
  }
}
