/*
 * Builds the incident details flyout from its markup. The class keeps no fields and handles no
 * events, and its constructor only calls InitializeComponent, so what it shows comes from the
 * markup and its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadIncidentDetailsFlyoutView : UserControl
  {
  
    public CadIncidentDetailsFlyoutView()
    {
      // This call creates the named elements, so anything added later must run after it.
      this.InitializeComponent();
    }
   
  }
}
