/*
 * Builds the incident address view from markup; the constructor only calls InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadIncidentAddressView : UserControl
  {
    #region Constructor

    public CadIncidentAddressView()
    {
      this.InitializeComponent();
    }

    #endregion
  }
}
