/*
 * Lists the shortcut actions used as keys by IFeatureShortcutService. Reordering the members
 * changes their integer values; ShortcutHelp is at zero.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

public enum Shortcut
{
    ShortcutHelp,
    Logout,
    Create,
    Cad,
    Search,
    Workspace,
    Dev,
    CadStartSessionOrChangeStatus,
    CadEndSession,
    CadSuggestedStatus,
    CadCurrentIncident,
    ZoomIn,
    ZoomOut,
    ResetZoom,
    PreviousItem,
    NextItem
}
