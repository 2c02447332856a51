using Esri.ArcGISRuntime.Symbology;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    /// <summary>
    /// Extensions of <see cref="IMapLabelDefinition" />.
    /// </summary>
    public interface IMapLabelDefinitionInternal : IMapLabelDefinition
    {
        /// <summary>
        /// Updates the text symbol to be consumed by controller.
        /// </summary>
        /// <param name="textSymbol">The <see cref="TextSymbol"/> instance to update.</param>
        void UpdateTextSymbol(TextSymbol textSymbol);
    }
}
