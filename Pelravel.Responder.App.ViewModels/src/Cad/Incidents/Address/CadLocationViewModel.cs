/*
 * Splits the incident address into description, floor, building and cross street for display. It
 * also sets HasLocationDetail so a view can hide the block when none of them is present. The
 * fields are refreshed only when an incident change brings an address, and the base class is
 * notified after they are set.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Address;

public class CadLocationViewModel(ILogger<CadLocationViewModel> logger, IUiContext uiContext) : CadIncidentBaseChild(logger, uiContext, Resources.Cad_AddressTitle)
{
	private string _description;

	private string _floor;

	private string _building;

	private string _crossStreet;

	private bool _hasLocationDetail;

	public string Description
	{
		get
		{
			return _description;
		}
		set
		{
			SetProperty(ref _description, value, "Description");
		}
	}

	public string Floor
	{
		get
		{
			return _floor;
		}
		set
		{
			SetProperty(ref _floor, value, "Floor");
		}
	}

	public string Building
	{
		get
		{
			return _building;
		}
		set
		{
			SetProperty(ref _building, value, "Building");
		}
	}

	public string CrossStreet
	{
		get
		{
			return _crossStreet;
		}
		set
		{
			SetProperty(ref _crossStreet, value, "CrossStreet");
		}
	}

	public bool HasLocationDetail
	{
		get
		{
			return _hasLocationDetail;
		}
		set
		{
			SetProperty(ref _hasLocationDetail, value, "HasLocationDetail");
		}
	}

	protected override void OnCadIncidentChanged(ICadIncident cadIncident)
	{
		ICadIncidentLocationAddress address = cadIncident?.Location?.Address;
		// When the incident, its location or its address is missing, all previous values are kept,
		// including HasLocationDetail.
		if (address != null)
		{
			Description = address.Description;
			Floor = address.Floor;
			Building = address.Building;
			CrossStreet = address.CrossStreet;
			// Runs only after all four fields are assigned, because it reads them back through the
			// properties.
			SetHasLocationDetail();
		}
		base.OnCadIncidentChanged(cadIncident);
	}

	public override bool HasCount => false;

	public override string NoContentText => string.Empty;

	private void SetHasLocationDetail()
	{
		// Only null counts as missing, so an empty string in any field still sets the flag to
		// true.
		HasLocationDetail = Description != null || Floor != null || Building != null || CrossStreet != null;
	}
}
