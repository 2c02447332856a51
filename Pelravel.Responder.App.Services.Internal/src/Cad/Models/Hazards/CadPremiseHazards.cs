/*
 * Keeps the premise hazards recorded for one incident and announces every change through
 * StateChanged. UpdateFromDto turns a saved hazard DTO into one flat list of CadPremiseHazard
 * objects, each tagged with the proximity group it came from. RemoveDetails resets the model to
 * its empty state. Both pass the event to the update context instead of invoking handlers
 * directly. The public getters read the shared fields inside the scope of the inherited Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards
{
    public class CadPremiseHazards : BaseIncidentSubModel, ICadPremiseHazards
    {
        readonly ICadContextInternal _context;
        /// <summary>
        /// Stays null until a DTO is applied, and goes back to null in RemoveDetails.
        /// </summary>
        string _eTag;
        bool _hasHazards;
        /// <summary>
        /// The list is swapped for a new one on every update rather than changed in place, so a
        /// caller holding an earlier Hazards reference keeps the old contents.
        /// </summary>
        ICollection<ICadPremiseHazard> _hazards;
        public event EventHandler StateChanged;

        public CadPremiseHazards(ICadIncidentInternal parent, ICadContextInternal context)
            : base(parent)
        {
            _context = context;
            _hazards = new List<ICadPremiseHazard>();
        }

        public string Etag
        {
            get
            {
                using var scope = Lock.EnterScope();
                return _eTag;
            }
        }

        public bool HasHazards
        {
            get
            {
                using var scope = Lock.EnterScope();
                return _hasHazards;
            }
        }

        public ICollection<ICadPremiseHazard> Hazards
        {
            get
            {
                using var scope = Lock.EnterScope();
                return _hazards;
            }
        }


        /// <summary>
        /// Always returns true.
        /// </summary>
        internal bool RemoveDetails(ICadUpdateContext updateContext)
        {
            _hasHazards = false;
            _eTag = null;
            _hazards = new List<ICadPremiseHazard>();
            
            FireStateChanged(updateContext);

            return true;
        }


        /// <summary>
        /// HasHazards becomes true even when dto.PremiseHazards is null; in that case Hazards is an
        /// empty list.
        /// </summary>
        internal void UpdateFromDto(SavedPremiseHazards dto, ICadUpdateContext updateContext)
        {
            _hasHazards = true;
            _eTag = dto.Etag;
            UpdateFromDtoUnsafe(dto.PremiseHazards, updateContext);
            FireStateChanged(updateContext);
        }

        /// <summary>
        /// Groups are appended in a fixed order: direct hits, then inner proximity, then outer
        /// proximity. For example, two direct hits, a null inner group and one outer hazard give
        /// three entries ordered D, D, O. A null group is skipped rather than throwing.
        /// </summary>
        void UpdateFromDtoUnsafe(V2PremiseHazards dto, ICadUpdateContext updateContext)
        {
            var hazards = new List<ICadPremiseHazard>();

            if (dto != null)
            {
                if (dto.DirectHit != null)
                    hazards.AddRange(dto.DirectHit.Select((V2PremiseHazard x) => new CadPremiseHazard(x, CadPremiseHazardProximity.DirectHit, _context)));
                if (dto.InnerProximity != null)
                    hazards.AddRange(dto.InnerProximity.Select((V2PremiseHazard x) => new CadPremiseHazard(x, CadPremiseHazardProximity.Inner, _context)));
                if (dto.OuterProximity != null)
                    hazards.AddRange(dto.OuterProximity.Select((V2PremiseHazard x) => new CadPremiseHazard(x, CadPremiseHazardProximity.Outer, _context)));
            }

            // The finished list is assigned only after all three groups are built.
            _hazards = hazards;
        }


        void FireStateChanged(ICadUpdateContext updateContext)
        {
            updateContext.FireEventPostUpdate(StateChanged, this);
        }

    }
}
