/*
 * Acts as the central view of gateway data. It caches incidents and units, exposes their changes
 * as DynamicData change-set streams keyed by string, and tracks the current incident, unit, user
 * and session. The two events report how the current incident or unit changed. Consumers that
 * subscribed to a subscribable type detach with Unsubscribe, and the GetCurrent methods return the
 * cached incidents and units.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadService
{
    /// <summary>
    /// Event raised when the current incident changes
    /// <br/>Event Args Change Type dictates how the incident has changed
    /// </summary>
    public event EventHandler<EntityChangeArgs<ICadIncident>> CurrentIncidentChanged;
    
    /// <summary>
    /// Event raised when the current unit changes
    /// <br/>Event Args Change Type dictates how the unit has changed
    /// </summary>
    public event EventHandler<EntityChangeArgs<ICadUnit>> CurrentUnitChanged;
    
    /// <summary>
    /// Session, user, incident and unit are read-only here, so changes arrive only through the
    /// events and change streams, never through setters.
    /// </summary>
    public ICadCurrentSession CurrentSession { get; }
    
    /// <summary>
    /// Each stream carries batches of adds, updates and removes keyed by a string identifier, so
    /// subscribers can apply changes step by step instead of reloading everything.
    /// </summary>
    public IObservable<IChangeSet<ICadIncident, string>> ConnectToIncidentChanges();
    
    public IObservable<IChangeSet<ICadUnit, string>> ConnectToUnitChanges();

    public ICadIncident CurrentIncident { get; }
    
    public ICadUnit CurrentUnit { get; }
    
    public ICadCurrentUser CurrentUser { get; }

    /// <summary>
    /// Unsubscribes the subscribing consumer from all updates related to the specified CadSubscribable type
    /// </summary>
    /// <param name="subscriber"> The entity that is subscribing to the data from the gateway </param>
    /// <typeparam name="T"> The CadSubscribable type thats going to be unsubscribed from </typeparam>
    /// <returns> returns true is the type is found in the map, false if not </returns>
    public bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable;
    
    /// <summary>
    /// Gets the cached incidents ontained via the subscription service
    /// </summary>
    /// <returns>summary of all of the cached incidents</returns>
    public IReadOnlyCollection<ICadIncident> GetCurrentIncidents();
    
    /// <summary>
    /// Gets the cached units obtained via the subscription service
    /// </summary>
    /// <returns>summary of all of the cached units</returns>
    public IReadOnlyCollection<ICadUnit> GetCurrentUnits();
}
