/*
 * Adds incident, unit and involved-party fields to a log scope, and each method returns the scope
 * so calls can chain. Every value is read with null-conditional access. A null argument still
 * passes every property name through AddProperty, with a null value.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Cad.Logging
{
    public static class ILogScopeExtensions
    {
        /// <summary>
        /// Builds on IncidentIds, so the full incident set always carries incidentId,
        /// incidentNumber and dispatchId before the relationship, agency and subscription fields.
        /// </summary>
        public static ILogScope Incident(this ILogScope scope, ICadIncident? incident)
        {
            return scope
                .IncidentIds(incident)
                .AddProperty("incidentRelationship", incident?.Relationship)
                .AddProperty("incidentAgencyId", incident?.Agency?.Id)
                .AddProperty("incidentIsSubscribedOrCurrent", incident?.IsSubscribedOrCurrent);
        }

        public static ILogScope IncidentIds(this ILogScope scope, ICadIncident? incident)
        {
            return scope
                .AddProperty("incidentId", incident?.IncidentId)
                .AddProperty("incidentNumber", incident?.IncidentNumber)
                .AddProperty("dispatchId", incident?.IncidentDispatchKey?.DispatchId);
        }

        public static ILogScope Unit(this ILogScope scope, ICadUnit? unit)
        {
            return scope.AddProperty("unitId", unit?.UnitId);
        }

        public static ILogScope Involved(this ILogScope scope, ICadIncidentInvolvedShared? involved)
        {
            return scope
                .AddProperty("involvedKey", involved?.Key)
                .AddProperty("involvedLocalModified", involved?.IsLocalModified);
        }
    }
}
