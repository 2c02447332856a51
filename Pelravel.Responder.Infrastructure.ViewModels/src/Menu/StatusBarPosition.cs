/*
 * Sides of the status bar an item can be placed on; Left is 0 and thus the default.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public enum StatusBarPosition
{
    Left,
    Right,
}
