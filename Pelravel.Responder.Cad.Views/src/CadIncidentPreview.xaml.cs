/*
 * Exposes a CommentsVisibility dependency property, defaulting to Collapsed, that parents, styles
 * or bindings can set on the preview.
 */
#pragma warning disable CA2007 // Consider calling ConfigureAwait on the awaited task
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

public partial class CadIncidentPreview : UserControl
{
	/// <summary>
	/// Registered as a dependency property so it accepts bindings; Collapsed holds until something
	/// sets it.
	/// </summary>
	public static readonly DependencyProperty CommentsVisibilityProperty = DependencyProperty.Register(
		nameof(CommentsVisibility),
		typeof(Visibility),
		typeof(CadIncidentPreview),
		new(Visibility.Collapsed));

	public CadIncidentPreview()
	{
		InitializeComponent();
	}

	public Visibility CommentsVisibility
	{
		get => (Visibility)GetValue(CommentsVisibilityProperty);
		set => SetValue(CommentsVisibilityProperty, value);
	}
}
