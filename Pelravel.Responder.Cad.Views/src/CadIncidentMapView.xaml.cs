/*
 * Keeps the map's left inset matched to two side panels: at construction and whenever either
 * panel's visibility changes, both panels are dropped and at most one is re-added, with details
 * taking priority over comments.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Cad.ViewModels;
using Pelravel.Responder.Core.Mapping.ViewModels;
using Pelravel.Responder.Core.Mapping.Views.Controls;
using Pelravel.Responder.Infrastructure.Views;
using Pelravel.Responder.Infrastructure.ViewModels;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentMapView : UserControl
{
	public CadIncidentMapView()
	{
		InitializeComponent();

		// Sets the starting state, since IsVisibleChanged fires only on later changes.
		UpdateMapInsets();
	}

	private void SideDetailsOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		UpdateMapInsets();
	}

	private void CommentsOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		UpdateMapInsets();
	}

	/// <summary>
	/// Update the map to take into account the visible left hand side panels.
	/// </summary>
	private void UpdateMapInsets()
	{
		IncidentMapControl.RemoveInsetItem(SideDetails, InsetSide.Left);
		IncidentMapControl.RemoveInsetItem(Comments, InsetSide.Left);

		// If both panels show, only SideDetails becomes the inset; if neither shows, none is
		// added.
		if (SideDetails.IsVisible)
			IncidentMapControl.AddInsetItem(SideDetails, InsetSide.Left);
		else if (Comments.IsVisible)
			IncidentMapControl.AddInsetItem(Comments, InsetSide.Left);
	}
}
