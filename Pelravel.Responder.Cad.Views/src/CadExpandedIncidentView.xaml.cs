/*
 * Loads the view's markup and exposes a get-only StickyBottomList.Sync, one instance per control.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task

using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadExpandedIncidentView : UserControl
{
	public CadExpandedIncidentView()
	{
		// Created before InitializeComponent so the instance already exists while the markup
		// loads.
		CommentScrollSync = new StickyBottomList.Sync();
		InitializeComponent();
	}

	public StickyBottomList.Sync CommentScrollSync { get; }
}
