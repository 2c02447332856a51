using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

/// <summary>
/// Endpoint for map context menu item
/// </summary>
/// <param name="uiContext"></param>
/// <param name="label"></param>
/// <param name="command"></param>
public class MapContextMenuItem(IUiContext uiContext, string label, ActionCommandBase command) : MenuItemViewModel(uiContext.LoggerFactory.CreateLogger<MapContextMenuItem>(), uiContext, label, command);
