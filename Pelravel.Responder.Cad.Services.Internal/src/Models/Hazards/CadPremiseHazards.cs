/*
 * Holds an incident's premise hazard state: an etag, a flag saying whether hazard details are
 * loaded, and the flattened list of hazards. Readers go through getters that take the base model's
 * Lock. UpdateFromDto loads a saved hazards DTO and RemoveDetails clears it; both replace the list
 * wholesale rather than editing it and then hand StateChanged to the update context.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards
{
    public class CadPremiseHazards : Incident.BaseIncidentSubModel, ICadPremiseHazards
    {
        private string _eTag;
        private bool _hasHazards;
        private ICollection<ICadPremiseHazard> _hazards;

        public CadPremiseHazards(Incident.ICadIncidentInternal parent) : base(parent)
        {
            _hazards = new List<ICadPremiseHazard>();
        }

        public string Etag
        {
            get
            {
                lock (Lock)
                {
                    return _eTag;
                }
            }
        }

        public bool HasHazards
        {
            get
            {
                lock (Lock)
                {
                    return _hasHazards;
                }
            }
        }

        public ICollection<ICadPremiseHazard> Hazards
        {
            get
            {
                lock (Lock)
                {
                    return _hazards;
                }
            }
        }

        /// <summary>
        /// Clears the flag, the etag and the list, and always returns true.
        /// </summary>
        internal bool RemoveDetails(ICadUpdateContext updateContext)
        {
            _hasHazards = false;
            _eTag = default;

            _hazards = new List<ICadPremiseHazard>();

            FireStateChanged(updateContext);

            return true;
        }

        internal void UpdateFromDto(SavedPremiseHazards dto, ICadUpdateContext updateContext)
        {
            // The flag becomes true even when the DTO holds no hazard groups; the list is then
            // simply empty.
            _hasHazards = true;
            _eTag = dto.Etag;

            UpdateFromDtoUnsafe(dto.PremiseHazards, updateContext);

            FireStateChanged(updateContext);
        }

        /// <summary>
        /// Flattens the three proximity groups into one list in a fixed order: direct hits, then
        /// inner, then outer, each hazard tagged with its group. A null DTO or a null group adds
        /// nothing.
        /// </summary>
        private void UpdateFromDtoUnsafe(Core.GatewayClients.Generated.Streaming.V2PremiseHazards dto, ICadUpdateContext updateContext)
        {
            var hazards = new List<ICadPremiseHazard>();

            if (dto != null)
            {
                if (dto.DirectHit != null)
                    hazards.AddRange(dto.DirectHit.Select(x => new CadPremiseHazard(x, CadPremiseHazardProximity.DirectHazard)));

                if (dto.InnerProximity != null)
                    hazards.AddRange(dto.InnerProximity.Select(x => new CadPremiseHazard(x, CadPremiseHazardProximity.Inner)));

                if (dto.OuterProximity != null)
                    hazards.AddRange(dto.OuterProximity.Select(x => new CadPremiseHazard(x, CadPremiseHazardProximity.Outer)));
            }

            // The field now refers to a new list, so a list handed out earlier by Hazards is left
            // as it was.
            _hazards = hazards;
        }

        private void FireStateChanged(ICadUpdateContext updateContext)
        {
            // Passes the event and this instance to the update context, which raises it.
            updateContext.FireEventPostUpdate(StateChanged, this);
        }

        public event global::System.EventHandler StateChanged;
    }
}
