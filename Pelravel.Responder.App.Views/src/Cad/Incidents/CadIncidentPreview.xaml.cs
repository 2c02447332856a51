/*
 * Builds an incident preview from markup and adds CommentsVisibility, a property the host can set
 * to show or hide the preview's comments.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;

namespace Pelravel.Responder.App.Views.Cad.Incidents
{
  public partial class CadIncidentPreview : UserControl
  {
    public Visibility CommentsVisibility
    {
      get { return (Visibility)GetValue(CommentsVisibilityProperty); }
      set { SetValue(CommentsVisibilityProperty, value); }
    }

    /// <summary>
    /// As a dependency property it can be bound or styled. It defaults to Collapsed, so comments
    /// stay hidden until a host sets Visible.
    /// </summary>
    public static readonly DependencyProperty CommentsVisibilityProperty
      = DependencyProperty.Register("CommentsVisibility", typeof(Visibility), typeof(CadIncidentPreview), new PropertyMetadata(Visibility.Collapsed));

    public CadIncidentPreview()
    {
      this.InitializeComponent();
    }
  }
}
