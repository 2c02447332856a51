/*
 * Builds the additional details tab from markup, with no code of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
  public partial class AdditionalDetailsView : UserControl
  {
    public AdditionalDetailsView()
    {
      InitializeComponent();
    }
  }
}
