/*
 * Binds a location field holding a nullable GeoCoordinate to text, with all behaviour inherited
 * from the text-bound primitive base; the constructor only forwards its arguments.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Level;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class LocationFieldViewModel : BasePrimitiveTextBoundFieldViewModel<GeoCoordinate?, ILocationField>
{
    public LocationFieldViewModel(ILocationField locationField, ICompositeNodeViewModel parentViewModel,  IFormViewModelContext formViewModelContext) : base(locationField, parentViewModel, formViewModelContext)
    {
    }
}
