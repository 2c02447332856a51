/*
 * Builds the view for selecting entities from an incident; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class SelectEntitiesFromIncidentView : UserControl
  {
    public  SelectEntitiesFromIncidentView()
    {
      this.InitializeComponent();
    }
   
  }
}
