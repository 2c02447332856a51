/*
 * A map graphic that carries its own id and its layer's id, and starts out selectable;
 * IsSelectable can be changed later.
 */
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers {
    public class IdentifiableGraphic : Graphic {
        public IdentifiableGraphic(string id, string layerId) {
            this.Id = id;
            this.LayerId = layerId;
            this.IsSelectable = true;
        } 
        public string Id { get; }
        public string LayerId { get; }
        public bool IsSelectable { get; set; }
    }
}
