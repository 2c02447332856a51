/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a layer that holds
 * other layers, with the rule for its children's visibility. A clone holds clones of the children.
 */
namespace Esri.ArcGISRuntime.Mapping;

public class GroupLayer : Layer
{
    public LayerCollection Layers { get; private set; } = new();

    public GroupVisibilityMode VisibilityMode { get; set; }

    public override Layer Clone()
    {
        var clone = (GroupLayer)base.Clone();
        clone.Layers = new LayerCollection();
        foreach (var layer in Layers)
        {
            clone.Layers.Add(layer.Clone());
        }

        return clone;
    }
}

public enum GroupVisibilityMode
{
    Independent,
    Inherited,
    Exclusive
}
