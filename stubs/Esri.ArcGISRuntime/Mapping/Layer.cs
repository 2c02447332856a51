/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the base of every map
 * layer, with its id, name, visibility, opacity and scale range. A clone is a new layer with the
 * same settings. Nothing is drawn, so a layer has no legend entries, and nothing is fetched, so a
 * layer never loads.
 */
namespace Esri.ArcGISRuntime.Mapping;

public abstract class Layer
{
#pragma warning disable CS0067 // Nothing is fetched, so no layer loads.
    public event EventHandler? Loaded;
#pragma warning restore CS0067

    public string Id { get; set; } = Guid.NewGuid().ToString();

    public string? Name { get; set; }

    public bool IsVisible { get; set; } = true;

    public double Opacity { get; set; } = 1;

    public double MinScale { get; set; }

    public double MaxScale { get; set; }

    public bool ShowInLegend { get; set; } = true;

    public virtual Layer Clone()
    {
        var clone = (Layer)MemberwiseClone();
        clone.Id = Guid.NewGuid().ToString();
        return clone;
    }

    public Task<IReadOnlyList<LegendInfo>> GetLegendInfosAsync() => Task.FromResult<IReadOnlyList<LegendInfo>>([]);
}

public class LegendInfo
{
}
