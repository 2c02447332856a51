/*
 * Builds the incident card from markup, with no code beyond InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadIncidentCardView : UserControl
  {
    #region Constructor

    public CadIncidentCardView()
    {
      this.InitializeComponent();
    }

    #endregion
  }
}
