/*
 * Abstract base for menu items that create something: subclasses supply Create and a Group, and
 * the constructor binds the item's Command to Create.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public abstract class CreateMenuItem : MenuItemViewModel
    {
        public IUiContext UiContext { get; }
        public abstract CreateMenuItemGroup Group { get; }
        public abstract void Create();

        public virtual CreateMenuItemStyle Style => CreateMenuItemStyle.Default;

        protected CreateMenuItem(ILogger logger, object label, int index, IUiContext uiContext) : base(logger, label, null, null, index)
        {
            UiContext = uiContext;
            // The method group binds to the subclass override of Create, and with no can-execute
            // function the command is always executable.
            Command = new ActionCommand(Create);
        }
    }
}
