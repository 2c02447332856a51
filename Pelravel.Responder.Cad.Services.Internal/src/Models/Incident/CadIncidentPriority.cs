/*
 * Holds an incident's priority text and a numeric order looked up from provisioning for the agency
 * that set it.
 */
using System;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident
{
	/// <summary>
	/// Represents the priority of the incident together with its
	/// order as defined by the agency's provisioning.
	/// </summary>
	public class CadIncidentPriority : BaseIncidentSubModel, ICadIncidentPriority
	{
		private readonly ICadContextInternal _context;
		
		private string _value;
		private Lazy <int> _order;
		private string _agencyKey;


		public CadIncidentPriority (ICadIncidentInternal parent, ICadContextInternal context)
		: base (parent)
		{
			_context = context;
		}


		public int Order
		{
			get
			{
				lock (Lock)
				{
					// Reads 0 before any UpdatePriority, after Reset, or when provisioning is
					// missing; otherwise the first read runs the lookup and later reads reuse its
					// result.
					return _order?.Value ?? 0;
				}
			}
		}


		public string Value
		{
			get
			{
				lock (Lock)
				{
					return _value;
				}
			}
		}


		internal void UpdatePriority (ICadUpdateContext updateContext, string agencyKey, string priority)
		{
			_agencyKey = agencyKey;
			_value = priority;
			// The lookup captures the arguments, not the fields, and waits for the first Order
			// read; after UpdatePriority(ctx, "A", "P1") it calls GetPriorityOrder("A", "P1") only
			// once.
			_order = new Lazy <int> (() => _context.ProvisioningService.Provisioning?.GetPriorityOrder (agencyKey, priority) ?? 0);
		}

		public void Reset(ICadUpdateContext updateContext)
		{
			_value = null;
			// With _order null, Order falls back to 0; _agencyKey is left unchanged.
			_order = null;
		}
	}
}
