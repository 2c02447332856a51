/*
 * Screen model for a location field holding an optional GeoCoordinate; it adds nothing of its own,
 * so all of its behaviour with the stored field comes from the text-bound primitive base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class LocationFieldViewModel : BasePrimitiveTextBoundFieldViewModel<GeoCoordinate?, ILocationField>
{
    public LocationFieldViewModel(ILocationField locationField, ILogger<LocationFieldViewModel> logger, ICompositeNodeViewModel parentViewModel, IFormViewModelContext formViewModelContext)
        : base(locationField, logger, parentViewModel, formViewModelContext)
    {
    }
}
