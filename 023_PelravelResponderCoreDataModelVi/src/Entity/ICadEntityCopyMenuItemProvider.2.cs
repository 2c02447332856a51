using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public interface ICadEntityCopyMenuItemProvider
    {
        MenuItemViewModel GetCreateIncidentMenuItem(IEntitySource entitySource);
    }
}
