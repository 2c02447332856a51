using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    /// <summary>
    /// Menu item provider that provides CAD entity copy support.
    /// </summary>
    public interface ICadEntityCopyMenuItemProvider
    {
        /// <summary>
        /// Gets the create incident menu item.
        /// </summary>
        /// <param name="entitySource">The entity source.</param>
        /// <returns>The menu item.</returns>
        MenuItemViewModel GetCreateIncidentMenuItem(IEntitySource entitySource);
        
        /// <summary>
        /// Gets the add to current incident menu item.
        /// </summary>
        /// <param name="entitySource">The entity source.</param>
        /// <returns>The menu item.</returns>
        MenuItemViewModel GetAddToCurrentIncidentMenuItem(IEntitySource entitySource);
    }
}
