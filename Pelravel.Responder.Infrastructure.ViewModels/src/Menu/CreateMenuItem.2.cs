/*
 * Declares a create-menu button style and a provider exposing CreateMenuItem entries. The style's
 * first member, Default, is 0, so an unset style field equals Default.
 */
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Platform;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Menu;

public enum CreateMenuItemStyle
{
    Default,
    SecondaryButton,
}

public interface ICreateMenuItemProvider
{
    IEnumerable<CreateMenuItem> CreateMenuItems { get; }
}
