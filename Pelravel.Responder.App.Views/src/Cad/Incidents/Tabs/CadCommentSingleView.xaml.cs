/*
 * Builds the view for a single comment from markup, with no logic here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
  public partial class CadCommentSingleView : UserControl
  {
    public CadCommentSingleView()
    {
      InitializeComponent();
    }
  }
}
