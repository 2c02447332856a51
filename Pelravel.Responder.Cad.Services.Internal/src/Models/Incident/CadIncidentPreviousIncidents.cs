/*
 * Keeps an incident's set of earlier incidents in step with server batches, keyed by each record's
 * entity id, and stores the etag of the last batch applied. The base collection does the matching,
 * using local functions for the key, for refreshing an existing item and for creating a new one.
 */
using System.Collections.Generic;
using MoreLinq;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident
{
	public class CadIncidentPreviousIncidents : BaseIncidentSubModelCollection <string, ICadIncidentPreviousIncident, CadIncidentPreviousIncident>, ICadIncidentPreviousIncidents
	{
		private readonly ICadContextInternal _context;
		private string _etag;

		public CadIncidentPreviousIncidents (ICadIncidentInternal parent, ICadContextInternal context)
		: base (parent)
		{
			_context = context;
		}


		public string Etag
		{
			get
			{
				lock (Lock)
				{
					return _etag;
				}
			}
		}


		public void UpdateFromDtos (string etag, ICollection <PreviousIncident> dtos, ICadUpdateContext updateContext)
		{
			string DtoToEntityId (PreviousIncident dto)
			{
				return dto.EntityId;
			}

			void UpdateExistingModel (CadIncidentPreviousIncident model, PreviousIncident dto, ICadUpdateContext innerUpdateContext)
			{
				model.UpdateFromDto (dto, innerUpdateContext);
			}

			CadIncidentPreviousIncident CreateModel (PreviousIncident dto, ICadUpdateContext innerUpdateContext)
			{
				return new CadIncidentPreviousIncident(Incident, _context, dto, innerUpdateContext);
			}

			UpdateFromDtos (dtos, DtoToEntityId, UpdateExistingModel, CreateModel, updateContext);

			// The etag is stored only after every record in the batch has been applied.
			_etag = etag;
		}


		public void Depopulate (ICadUpdateContext updateContext)
		{
			// Items are disposed before the collection is cleared, so their references to earlier
			// incidents are released while the items can still be reached.
			ValuesInternal.ForEach (x => x.Dispose ());
			
			Clear (updateContext);
		}


		public override void Clear (ICadUpdateContext updateContext)
		{
			base.Clear (updateContext);
			// Clearing also drops the etag, so Etag reads null until the next UpdateFromDtos.
			_etag = null;
		}
	}
}
