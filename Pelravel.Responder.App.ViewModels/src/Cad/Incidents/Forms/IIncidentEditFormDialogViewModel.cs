/*
 * Contract for a submittable dialog that edits an incident through a simple form. It offers menu
 * commands and has a busy indicator.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

#region

using System.Collections.Generic;
using Core.DataModel.ViewModels.Form;
using Infrastructure.ViewModels.Controls;
using Infrastructure.ViewModels.Menu;
using Infrastructure.ViewModels.Navigation;

#endregion

public interface IIncidentEditFormDialogViewModel : ISubmittable, IDialog
  {
    ISimpleFormViewModel SimpleFormViewModel { get; }

    IEnumerable<MenuItemViewModel> Commands { get; }

    BusyIndicatorViewModel BusyIndicator { get; }
  }
