/*
 * Central view of live CAD state: the current session, user, unit and incident, plus all known
 * incidents and units. Consumers either take snapshots with GetCurrentIncidents and
 * GetCurrentUnits or connect to DynamicData change sets. The two change events report switches of
 * the current incident or unit, and Unsubscribe removes a subscriber for one subscribable type.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Services;
public interface ICadService
{

    event EventHandler<EntityChangeArgs<ICadIncident>> CurrentIncidentChanged;
    event EventHandler<EntityChangeArgs<ICadUnit>> CurrentUnitChanged;

    ICadCurrentSession CurrentSession { get; }

    /// <summary>
    /// Each change set is keyed by a string, so adds, updates and removes for one incident arrive
    /// under the same key.
    /// </summary>
    IObservable<IChangeSet<ICadIncident, string>> ConnectToIncidentChanges();
    /// <summary>
    /// Unit changes use the same string-keyed change set shape as incidents.
    /// </summary>
    IObservable<IChangeSet<ICadUnit, string>> ConnectToUnitChanges();

    /// <summary>
    /// Retrieves our current incident
    /// </summary>
    /// <returns></returns>
    ICadIncident CurrentIncident { get; }

    /// <summary>
    /// Retrieves our logged-in unit
    /// </summary>
    /// <returns></returns>
    ICadUnit CurrentUnit { get; }

    /// <summary>
    /// Retrieves our logged-in user
    /// </summary>
    /// <returns></returns>
    ICadCurrentUser CurrentUser { get; }

    /// <summary>
    /// Unsubscribes from changes of a specified type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="subscriber"></param>
    /// <returns></returns>
    bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable;

    /// <summary>
    /// Retrieves all incidents
    /// </summary>
    /// <returns></returns>
    IReadOnlyCollection<ICadIncident> GetCurrentIncidents();

    /// <summary>
    /// Retrieves all units
    /// </summary>
    /// <returns></returns>
    IReadOnlyCollection<ICadUnit> GetCurrentUnits();
}
