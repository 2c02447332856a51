/*
 * Central access to CAD state: the current session, incident, unit and user, events for changes to
 * the current incident and unit, DynamicData change streams keyed by string for incidents and
 * units, and snapshot collections of both. Unsubscribe takes a subscriber object and a type
 * argument constrained to ICadSubscribable, and returns a bool.
 */
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Unit;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadService
    {
        // model
        event EventHandler<EntityChangeArgs<ICadIncident>> CurrentIncidentChanged;
        /// <summary>
        /// Both change events carry EntityChangeArgs typed by the entity that changed.
        /// </summary>
        event EventHandler<EntityChangeArgs<ICadUnit>> CurrentUnitChanged;

        ICadCurrentSession CurrentSession { get; }

        // view connections
        IObservable<DynamicData.IChangeSet<ICadIncident, string>> ConnectToIncidentChanges();
        /// <summary>
        /// Unlike the snapshot methods, these streams deliver keyed change sets over time.
        /// </summary>
        IObservable<DynamicData.IChangeSet<ICadUnit, string>> ConnectToUnitChanges();

        // accessors
        ICadIncident CurrentIncident { get; }
        ICadUnit CurrentUnit { get; }
        ICadCurrentUser CurrentUser { get; }

        bool Unsubscribe<T>(object subscriber) where T : ICadSubscribable;

        /// <summary>
        /// Returns a snapshot of currently known incidents. 
        /// </summary>
        IReadOnlyCollection<ICadIncident> GetCurrentIncidents();

        /// <summary>
        /// Returns a snapshot of currently known manageable units
        /// </summary>
        IReadOnlyCollection<ICadUnit> GetCurrentUnits();
    }
}
