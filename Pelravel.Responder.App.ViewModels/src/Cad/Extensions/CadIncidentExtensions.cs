/*
 * Builds the incident details tab strip. GetAllTabs yields the tab children in display order, and
 * GetTabsCollectionView wraps them in a live-filtered view that shows only visible tabs.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class CadIncidentExtensions
{
	public static IEnumerable<CadIncidentItemsBaseChild> GetAllTabs(this CadIncidentDetailsViewModel details, CadIncidentItemsBaseChild summary)
	{
		// The summary always comes first, even when details is null.
		yield return summary;
		// Without permissions, only the summary tab is produced.
		if (details?.Permissions == null)
		{
			yield break;
		}
		yield return details.Dispositions;
		yield return details.Comments;
		yield return details.Hazards;
		yield return details.PreviousIncidents;
		yield return details.AssignedUnits;
		yield return details.IncidentUnits;
		yield return details.HistoricUnits;
		yield return details.InvolvementsPeople;
		yield return details.InvolvementsVehicles;
		yield return details.Reports;
		yield return details.Queries;
		yield return details.AdditionalDetails;
	}

	public static ICollectionView GetTabsCollectionView(this IUiContext uiContext, IEnumerable<CadIncidentItemsBaseChild> tabs)
	{
		ICollectionView defaultView = uiContext.CollectionViewManager.GetDefaultView(tabs);
		defaultView.IsLiveFiltering = true;
		defaultView.LiveFilteringProperties.Add("IsVisible");
		// IsVisible is registered for live filtering, so a tab appears or disappears as soon as
		// that property changes, with no manual refresh. Items of any other type are filtered out.
		defaultView.Filter += delegate(object o)
		{
			CadIncidentItemsBaseChild cadIncidentItemsBaseChild = o as CadIncidentItemsBaseChild;
			return cadIncidentItemsBaseChild != null && cadIncidentItemsBaseChild.IsVisible;
		};
		return defaultView;
	}
}
