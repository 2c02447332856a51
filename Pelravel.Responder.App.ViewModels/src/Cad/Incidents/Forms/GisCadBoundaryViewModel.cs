/*
 * Builds a one-line summary of an incident's CAD boundary. Initialize stores the boundary and
 * computes Summary once from it. The summary lists the area, sector and beat codes looked up
 * through the coded value source. Later changes to the boundary do not update Summary.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class GisCadBoundaryViewModel : BaseViewModel, IGisCadBoundaryViewModel, IParameterizedViewModel<IGisCadBoundary>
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

    public string? Summary { get; private set; }

    public IGisCadBoundary? Boundary { get; private set; }

    private string? CreateSummary()
    {
        // The order area, sector, beat is fixed here and sets the order in the text. Boundary must
        // already be set, which Initialize guarantees by assigning it before calling this.
        var segments = new List<Code?>
        {
            _codedValueSource.GetIncidentArea(Boundary!.AreaKey),
            _codedValueSource.GetIncidentSector(Boundary.SectorKey),
            _codedValueSource.GetIncidentBeat(Boundary.BeatKey),
        };

        // Each looked-up code contributes its DisplayValue, joined with ", ". For example, codes
        // showing "North", "3" and "B12" give "North, 3, B12". A code that is not found
        // contributes null to the joined values.
        return TextUtil.ConcatenateWithSeparator(segments.Select(code => code?.DisplayValue), ", ");
    }
}
