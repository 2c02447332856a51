using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Version = System.Version;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Util.Json;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories
{
    public class CadIncidentRepository : BaseCollectionRepositoryUpgradable<AnnotatedIncident>, ICadIncidentRepository
    {
        private readonly IJsonPathUtils _utils;
        private static readonly Version s_currentVersion = new(2, 0, 0, 0);
        private static readonly Version s_eventResponseIncidentVersion = new(1, 0, 0, 0);

        public CadIncidentRepository(IObjectDatabase database, ILogger<CadIncidentRepository> logger, IJsonPathUtils utils) : 
            base(RepositoryScope.UserInAgency, database, logger, ItemType.CadIncident, "Cad", "Incidents")
        {
            _utils = utils;
        }
        protected override string GetId(AnnotatedIncident value)
        {
            return value.EntityId;
        }

        /// <summary>
        /// upgrades:
        /// <list type="bullet">
        ///     <item>
        ///         <description>EventResponseIncident stored under "Dto" -> AnnotatedIncident</description>
        ///     </item>
        /// </list>
        /// </summary>
        protected override void ConfigureUpgrades(IUpgradeBuilder<AnnotatedIncident> builder)
        {
            builder.SetupCurrent(s_currentVersion);
            // Registers ConvertToEventResponseData as the JSON upgrade for data stored at version
            // 1.0.0.0.
            builder.SetupJsonUpgrade(s_eventResponseIncidentVersion, ConvertToEventResponseData);
        }

        /// <summary>
        /// Loads the "Dto" token from the old JSON and deserializes it as an EventResponseIncident.
        /// It wraps that in a new AnnotatedIncident and serializes the result back to a token in
        /// the current shape.
        /// </summary>
        private Newtonsoft.Json.Linq.JToken ConvertToEventResponseData(Newtonsoft.Json.Linq.JToken data)
        {
            var oldData = JsonSerialize.DeserializeObject<EventResponseIncident>(_utils.LoadJToken(data, "Dto"), false);
            var updated = new AnnotatedIncident(oldData);
            return JsonSerialize.SerializeObjectToJToken(updated, true);
        }
    }
}
