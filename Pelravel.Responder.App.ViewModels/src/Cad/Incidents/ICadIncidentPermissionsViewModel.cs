/*
 * Permission flags for one incident, set up by initializing with that incident. StateChanged tells
 * listeners to read the flags again. Report numbers and case numbers each have their own generate
 * permission.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using System;
using Infrastructure.ViewModels.Factories;
using Infrastructure.ViewModels.MvvmSupport;
using Services.Cad.Models.Incident;

public interface ICadIncidentPermissionsViewModel : IParameterizedViewModel<ICadIncident>, IDestructible
  {
    event EventHandler StateChanged;

    ICadIncident Incident { get; }

    bool CanEdit { get; }
    bool CanSelfAssign { get; }

    bool CanComment { get; }
    bool CanShowOnMonitor { get; }
    bool CanShowFullDetails { get; }

    bool CanShowReportNumbers { get; }


    bool CanShowReports { get; }
    bool CanShowSearch { get; }
    bool CanSearch { get; }

    bool CanGenerateReportNumber { get; }
    bool CanGenerateCaseNumber { get; }
  }
