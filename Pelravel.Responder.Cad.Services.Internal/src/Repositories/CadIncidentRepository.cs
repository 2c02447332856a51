using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{
    public class CadIncidentRepository : BaseCollectionRepositoryUpgradable<AnnotatedIncident>, ICadIncidentRepository
    {
        /// <summary>
        /// JSON path helper, used only by the upgrade converter to pull the "Dto" token out of old
        /// data.
        /// </summary>
        private readonly IJsonPathUtils _utils;
        private static readonly Version s_currentVersion = new Version(2, 0, 0, 0);
        private static readonly Version s_eventResponseIncidentVersion = new Version(1, 0, 0, 0);

        public CadIncidentRepository(IObjectDatabase database, ILogger<CadIncidentRepository> logger, IJsonPathUtils utils) : 
            base(RepositoryScope.Session, database, logger, ItemType.CadIncidents, "Cad", "Incidents")
        {
            _utils = utils;
        }

        protected override string GetId(AnnotatedIncident value)
        {
            return value.Key;
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<AnnotatedIncident> builder)
        {
            builder.SetupCurrent(s_currentVersion);
            builder.SetupJsonUpgrade(s_eventResponseIncidentVersion, ConvertToEventResponseData);
        }

        private JToken ConvertToEventResponseData(JToken data)
        {
            var incident = JsonSerialize.DeserializeObject<EventResponseIncident>(_utils.LoadJToken(data, "Dto"), false);
            var value = new AnnotatedIncident(incident);
            JToken newData = JsonSerialize.SerializeObjectToJToken(value, true);
            return newData;
        }
    }
}
