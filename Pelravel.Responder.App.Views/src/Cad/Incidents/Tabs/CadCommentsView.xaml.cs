/*
 * Builds the comments tab from its markup; the class keeps no state and handles no events.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
  /// <summary>
  /// Interaction logic for CadCommentsView.xaml
  /// </summary>
  public partial class CadCommentsView : UserControl
  {
    public CadCommentsView()
    {
      this.InitializeComponent();
    }
  }
}
