/*
 * A unit as the monitor shows it: a map item with its context menu and details.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

public interface ICadMapUnit : ICadMonitorMapItem
{
}
