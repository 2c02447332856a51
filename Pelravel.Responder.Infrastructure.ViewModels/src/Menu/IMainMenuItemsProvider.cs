/*
 * Declares IMainMenuItemsProvider, through which a component contributes MainMenuItemViewModel
 * entries. The property is a plain IEnumerable, so a consumer that enumerates it twice may get a
 * freshly produced sequence each time.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public interface IMainMenuItemsProvider
{
    IEnumerable<MainMenuItemViewModel> MainMenuItems { get; }
}
