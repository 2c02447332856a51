/*
 * Builds the view for a single disposition from markup, with no logic beyond InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs
{
  public partial class CadDispositionsSingleView : UserControl
  {
    #region Constructor

    public CadDispositionsSingleView()
    {
      this.InitializeComponent();
    }

    #endregion
  }
}
