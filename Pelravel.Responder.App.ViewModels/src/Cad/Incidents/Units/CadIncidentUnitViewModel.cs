/*
 * A read-only display wrapper for one unit in an incident's unit list, filled by UpdateFromModel
 * from the constructor and again on later model updates. It copies call sign, agency alias,
 * primary flag, status and last update time into notifying properties and rebuilds a single field
 * group of call sign, agency and personnel. Badge members that would need unit filter permissions
 * return fixed neutral values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units
{
	public class CadIncidentUnitViewModel : BaseViewModel, IUnitBadgeInfo, IUpdateableModelWrapper<ICadIncidentUnit>
	{
		private string _callSign;
		private string _agencyAlias;
		private bool _isPrimary;
		private CadIncidentUnitStatus _status;
		private DateTimeOffset? _lastUpdatedTime;
		private List<DisplayFieldCollection> _fields;

		public CadIncidentUnitViewModel(ICadIncidentUnit historicUnit)
		{
			UpdateFromModel(historicUnit);
		}

		public ICadIncidentUnit Model { get; private set; }

		public string CallSign
		{
			get => _callSign;
			private set => SetProperty(ref _callSign, value);
		}

		public string AgencyAlias
		{
			get => _agencyAlias;
			private set => SetProperty(ref _agencyAlias, value);
		}

		public bool IsPrimary
		{
			get => _isPrimary;
			private set => SetProperty(ref _isPrimary, value);
		}

		public CadIncidentUnitStatus Status
		{
			get => _status;
			private set => SetProperty(ref _status, value);
		}

		// We do not have unit filter permissions
		public string AgencyCode => string.Empty;

		/// <summary>
		/// Fixed values: no status category, empty strings, no icon and IsInUserAgencyOrUnknown
		/// true, so a badge gets no status, agency or icon data from this wrapper.
		/// </summary>
		public StatusCategoryCode StatusCategoryCode => StatusCategoryCode.None;

		public string StatusAbbreviation => string.Empty;

		public bool IsInUserAgencyOrUnknown => true;

		public IMapIconDefinition IconDefinition => null;

		public string StatusComment => string.Empty;

		public DateTimeOffset? LastUpdatedTime
		{
			get => _lastUpdatedTime;
			private set => SetProperty(ref _lastUpdatedTime, value);
		}

		public List<DisplayFieldCollection> Fields
		{
			get => _fields;
			private set => SetProperty(ref _fields, value);
		}

		public void UpdateFromModel(ICadIncidentUnit model)
		{
			// Model is replaced first because UnitFields reads from Model, not from the copied
			// properties.
			Model = model;
			IsPrimary = Model.IsPrimary;
			CallSign = Model.CallSign;
			AgencyAlias = Model.AgencyAlias;
			Status = Model.Status;
			LastUpdatedTime = Model.LastUpdatedTime;

			// A new list is built on every call, so its reference always differs from the previous
			// one.
			Fields =
			[
				new DisplayFieldCollection(UnitFields, false)
			];
		}

		/// <summary>
		/// Being an iterator, nothing is read until it is enumerated, and it then reads whatever
		/// Model holds at that moment.
		/// </summary>
		private IEnumerable<DisplayFieldViewModel> UnitFields
		{
			get
			{
				yield return new DisplayFieldViewModel(Properties.Resources.Cad_CallSign, Model.CallSign);
				yield return new DisplayFieldViewModel(Properties.Resources.Cad_HeaderAgency, Model.AgencyAlias);
				// Personnel display names are joined with a comma and space; no assigned personnel
				// gives an empty string.
				yield return new DisplayFieldViewModel(string.Format(Properties.Resources.Cad_UnitPersonnel, Model.AssignedPersonnel.Count), string.Join(", ", Model.AssignedPersonnel.Select(x => x.DisplayName)));
			}
		}
	}
}
