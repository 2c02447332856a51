/*
 * Keeps an incident's historic units in step with the HistoricUnits of a DispatchableIncident DTO,
 * matching entries by unit Key. The shared base collection drives the matching: a key already
 * present has its model updated with the new feed, and a new key gets a fresh model bound to this
 * collection's incident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
    public class CadIncidentHistoricUnits : BaseIncidentSubModelCollection<string, ICadIncidentHistoricUnit, CadIncidentHistoricUnit>, ICadIncidentHistoricUnits
    {
        public CadIncidentHistoricUnits(ICadIncidentInternal root) : base(root)
        {
        }
        
        public void UpdateFromDetailsDto(DispatchableIncident detailsDto, ICadUpdateContext updateContext)
        {
            // Each UnitFeed's Key is the identity used to pair incoming feeds with the existing
            // models.
            UpdateFromDtos(detailsDto.HistoricUnits, x => x.Key, UpdateUnit,
                CreateHistoricUnit, updateContext);
        }

        private static void UpdateUnit(CadIncidentHistoricUnit model, UnitFeed dto, ICadUpdateContext context)
        {
            model.Update(dto, context);
        }

        private CadIncidentHistoricUnit CreateHistoricUnit(UnitFeed unitFeed, ICadUpdateContext context)
        {
            // The update context is not used when creating a model; the new unit takes its parent
            // from the collection's Incident.
            return new CadIncidentHistoricUnit(unitFeed, Incident);
        }
    }
}
