using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;

namespace Pelravel.Responder.Core.Mapping.Views.Controls;

/// <summary>
/// Template selector for MapRoutingControl.
/// </summary>
public class MapRoutingTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Gets or sets the routing template.
    /// </summary>
    public DataTemplate RoutingTemplate { get; set; }

    /// <summary>
    /// Gets or sets the tracking template.
    /// </summary>
    public DataTemplate TrackingTemplate { get; set; }

    /// <inheritdoc />
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        return item switch
        {
            IMapRoutingViewModel _ => RoutingTemplate,
            IMapTrackingViewModel _ => TrackingTemplate,
            _ => base.SelectTemplate(item, container)
        };
    }
}
