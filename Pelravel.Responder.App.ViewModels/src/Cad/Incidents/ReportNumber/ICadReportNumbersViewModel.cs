/*
 * Report numbers of an incident, initialized with the incident's permissions view model. It lists
 * the numbers, shows the first one separately, and offers a generate command with its label and an
 * IsGenerating flag. It also has visibility flags for the list and the button, and
 * ReportNumbersChanged signals changes.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;

#region

using System;
using System.Collections.Generic;
using System.Windows.Input;
using Infrastructure.ViewModels.Factories;
using Infrastructure.ViewModels.MvvmSupport;

#endregion

public interface ICadReportNumbersViewModel : IParameterizedViewModel<ICadIncidentPermissionsViewModel>,
    IDestructible
  {
    event EventHandler ReportNumbersChanged;

    bool IsGenerating { get; }

    string GenerateReportNumberLabel { get; }

    ICommand GenerateReportNumberCommand { get; }

    ICadIncidentPermissionsViewModel Permissions { get; }

    IList<CadReportNumberViewModel> ReportNumbers { get; }

    string FirstReportNumber { get; }

    bool HasReportNumbers { get; }

    bool IsReportNumberGenerationButtonVisible { get; }

    bool IsReportNumbersVisible { get; }
  }
