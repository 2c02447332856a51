/*
 * Models one earlier incident recorded at the owning incident's location. It holds the latest
 * server record, rebuilds the disposition list from that record on every update, and reaches the
 * earlier incident itself through a reference taken from the context's model reference service.
 * Each update passes the fresh record to that earlier incident through a callback given to
 * RunActionPostUpdate. Dispose releases the earlier incident's previous-incident role and then the
 * reference; the owning collection calls it before clearing.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident
{
	/// <summary>
	/// Represents an item representing a previous incident that occurred at the same
	/// location as the owning incident.
	/// </summary>
	public class CadIncidentPreviousIncident : BaseIncidentSubModel, ICadIncidentPreviousIncident
	{
		private readonly ICadContextInternal _context;
		private PreviousIncident _dto;

		private List<CadIncidentDisposition> _dispositions;

		private readonly ICadEntityReference<CadIncident> _incidentReference;
		private readonly CadIncident _incident;
		
		public CadIncidentPreviousIncident (ICadIncidentInternal parent, ICadContextInternal context, PreviousIncident dto, ICadUpdateContext updateContext)
		: base (parent)
		{
			_context = context;
			_dto = dto;

			// The reference is taken once, keyed by the first record's entity id, so later records
			// never change which incident this item points to.
			_incidentReference = context.ModelReferenceService.GetIncidentReference (_dto.EntityId);
			_incident = _incidentReference.Entity;
			
			UpdateFromDto (dto, updateContext);
		}


		public void UpdateFromDto (PreviousIncident previousIncident, ICadUpdateContext updateContext)
		{
			_dto = previousIncident;

			// A new list is built on each update instead of editing the old one, so a caller
			// already holding a Dispositions result keeps its earlier snapshot.
			_dispositions = _dto
				.Dispositions.ToNonNull ()
				.Select (dto => CreateIncidentDisposition(dto, updateContext))
				.ToList ();

			// The closure reads _dto when it runs, so it forwards whichever record is current at
			// that moment.
			updateContext.RunActionPostUpdate (() => { _incident.UpdateFromPreviousIncident(_dto);});
		}


		private CadIncidentDisposition CreateIncidentDisposition (Disposition dto, ICadUpdateContext updateContext)
		{
			return new CadIncidentDisposition (ParentIncident, dto, _context, updateContext);
		}


		public IReadOnlyCollection<ICadIncidentDisposition> Dispositions
		{
			get
			{
				lock (Lock)
				{
					return _dispositions;
				}
			}
		}	
		
		
		/// <summary>
		/// The base Incident is the owning incident and is used to build dispositions, while the
		/// hiding Incident below returns the referenced earlier incident.
		/// </summary>
		private ICadIncidentInternal ParentIncident => base.Incident;


		public new ICadIncident Incident => _incident;


		public string EntityId
		{
			get
			{
				lock (Lock)
				{
					return _dto.EntityId;
				}
			}
		}


		public bool IsDirectHit
		{
			get
			{
				lock (Lock)
				{
					// A missing flag reads as false.
					return _dto.IsDirectHit.GetValueOrDefault ();
				}
			}
		}

		public void Dispose()
		{
			_incident.RemoveAsPreviousIncident();
			_incidentReference?.RemoveReference();
		}
	}
}
