/*
 * Defines a view model built from a GIS CAD boundary that exposes the boundary and a text summary
 * of it.
 */
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public interface IGisCadBoundaryViewModel : IParameterizedViewModel<IGisCadBoundary>
    {
        string Summary { get; }

        IGisCadBoundary Boundary { get; }
    }
}
