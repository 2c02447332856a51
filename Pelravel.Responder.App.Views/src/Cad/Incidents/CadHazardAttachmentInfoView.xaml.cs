/*
 * Builds the hazard attachment info panel from markup, with no logic beyond InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadHazardAttachmentInfoView : UserControl
  {
  
    public CadHazardAttachmentInfoView()
    {
      this.InitializeComponent();
    }
  }
}
