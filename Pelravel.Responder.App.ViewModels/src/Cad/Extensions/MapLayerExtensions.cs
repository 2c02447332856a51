/*
 * Sets label priority and visibility rules on the map graphics layers for units and incidents.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class MapLayerExtensions
{
	public const double UnitPriority = 15.0;

	public const double IncidentPriority = 5.0;

	public static void ConfigureUnitLayer(this IMapGraphicsLayer layer)
	{
		// Labels are hidden once the map is zoomed out beyond scale 72199.
		layer.LabelDefinition.Priority = UnitPriority;
		layer.LabelDefinition.MinScale = 72199.0;
	}

	public static void ConfigureHighPriorityUnitLayer(this IMapGraphicsLayer layer)
	{
		// These labels are never removed to make way for others.
		layer.LabelDefinition.Priority = IncidentPriority;
		layer.LabelDefinition.DeconflictionStrategy = MapLabelDeconflictionStrategy.DynamicNeverRemove;
	}

	public static void ConfigureIncidentLayer(this IMapGraphicsLayer layer)
	{
		layer.LabelDefinition.Priority = IncidentPriority;
	}
}
