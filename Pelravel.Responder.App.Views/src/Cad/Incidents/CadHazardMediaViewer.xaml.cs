/*
 * Builds the hazard media viewer from its markup. The constructor only calls InitializeComponent
 * and the class adds no state or handlers, so what it shows depends on its markup and DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Core.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadHazardMediaViewer : UserControl
  {    
    public CadHazardMediaViewer()
    {
      this.InitializeComponent();
    }

  }
}
