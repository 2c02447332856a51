/*
 * Wraps the UnitFeed of a unit that was once assigned to an incident and reads its key, agency
 * alias and call sign straight from the latest feed. The assigned personnel are converted to
 * CadPersonnel on first access and then cached.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
    public class CadIncidentHistoricUnit : BaseIncidentSubModel, ICadIncidentHistoricUnit
    {
        private UnitFeed _unitFeed;
        private List<CadPersonnel>? _assignedPersonnel;

        public CadIncidentHistoricUnit(UnitFeed unitFeed, ICadIncidentInternal incident) : base(incident)
        {
            _unitFeed = unitFeed;
        }
        
        public string Key => _unitFeed.Key;
        public string AgencyAlias => _unitFeed.AgencyAlias;
        public string CallSign => _unitFeed.CallSign;

        /// <summary>
        /// The list is built on first read after each feed, by passing the feed's personnel through ToNonNull
        /// and mapping each entry with CadPersonnel.FromHandle.
        /// </summary>
        public IReadOnlyCollection<ICadPersonnel> AssignedPersonnel =>
            _assignedPersonnel ??= _unitFeed.AssignedPersonnel.ToNonNull().Select(CadPersonnel.FromHandle).ToList();

        public void Update(UnitFeed unitFeed, ICadUpdateContext context)
        {
            _unitFeed = unitFeed;
            _assignedPersonnel = null;
        }
    }
}
