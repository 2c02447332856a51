/*
 * Builds the incident edit form dialog from its markup. The constructor only runs
 * InitializeComponent, so this class keeps no state, handlers or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadEditIncidentFormDialogView  : UserControl
  {
    public  CadEditIncidentFormDialogView()
    {
      this.InitializeComponent();
    }
   
  }
}
