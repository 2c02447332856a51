/*
 * Exposes a sequence of CreateMenuItem entries that a create menu can gather from several
 * providers.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

    public interface ICreateMenuItemProvider
    {
        IEnumerable<CreateMenuItem> CreateMenuItems { get; }
    }
