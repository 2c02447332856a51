/*
 * Shared contract for incident view models: the incident, its assigned units, a location summary,
 * an optional coordinate and an update event.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using System;
using Infrastructure.LocationServices.Location;
using Services.Cad.Models.Incident;
using Units;

public interface ICadIncidentViewModel
  {
    event EventHandler IncidentUpdated;

    CadIncidentAssignedUnitsViewModel AssignedUnits { get; }

    ICadIncident Incident { get; }

    string LocationSummary { get; }

    GeoCoordinate? Location { get; }
  }
