using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public static class MapGraphicsLayerExtensions
{
    public static IReadOnlyCollection<T> CombineSelection<T>(this IReadOnlyCollection<T> selection, IReadOnlyCollection<T> other)
    {
        var combined = selection.ToList();
        combined.AddRange(other);
        return combined;
    }
}
