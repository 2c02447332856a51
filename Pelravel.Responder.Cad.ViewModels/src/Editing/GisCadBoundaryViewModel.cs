/*
 * Turns a GIS boundary into a one-line summary by looking up the display names of its area, sector
 * and beat codes and joining them with commas. Initialize stores the boundary and computes Summary
 * once, so it does not follow later changes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class GisCadBoundaryViewModel : ViewModelBase, IGisCadBoundaryViewModel, IParameterizedViewModel<IGisCadBoundary>
{
    private readonly ICadCodedValueSource _codedValueSource;

    public GisCadBoundaryViewModel(ICadCodedValueSource codedValueSource)
    {
        _codedValueSource = codedValueSource;
    }

    public void Initialize(IGisCadBoundary boundary)
    {
        Boundary = boundary;
        Summary = CreateSummary();
    }

    public string Summary { get; private set; }

    public IGisCadBoundary Boundary { get; private set; }

    private string CreateSummary()
    {
        // A lookup may return null; the null-conditional below turns a missing code into a null
        // display value instead of an exception.
        Code area = _codedValueSource.GetIncidentArea(Boundary.AreaKey);
        Code sector = _codedValueSource.GetIncidentSector(Boundary.SectorKey);
        Code beat = _codedValueSource.GetIncidentBeat(Boundary.BeatKey);

        List<Code> codes =
        [
            area,
            sector,
            beat
        ];

        // For example, area "North", sector "N2" and beat "12" give "North, N2, 12".
        return TextUtil.ConcatenateWithSeparator(
            codes.Select(code => code?.DisplayValue), ", ");
    }
}
