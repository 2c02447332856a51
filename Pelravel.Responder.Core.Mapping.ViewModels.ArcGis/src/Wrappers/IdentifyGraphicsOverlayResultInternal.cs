/*
 * Copies the graphics list out of an ArcGIS identify result into a plain struct, so callers see
 * only the matched graphics.
 */
using System.Collections.Generic;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;

public struct IdentifyGraphicsOverlayResultInternal
{
    public IReadOnlyList<Graphic> Graphics { get; init;  }

    public IdentifyGraphicsOverlayResultInternal(IdentifyGraphicsOverlayResult result)
    {
        Graphics = result.Graphics;
    }
}
