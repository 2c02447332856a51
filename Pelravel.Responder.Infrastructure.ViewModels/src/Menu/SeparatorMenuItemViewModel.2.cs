/*
 * Menu item that marks a separator, with a default null label and no command.
 */
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu
{
    public class SeparatorMenuItemViewModel : MenuItemViewModel
    {
        public SeparatorMenuItemViewModel(ILogger logger) : base(logger, default)
        {
        }

        public override bool IsSeparator => true;
    }
}
