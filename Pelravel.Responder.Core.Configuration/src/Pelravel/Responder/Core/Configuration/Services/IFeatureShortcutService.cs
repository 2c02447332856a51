/*
 * Defines the keyboard shortcuts and a service that maps each one to a key, a tab order position
 * and a registered action. Screens register an Action<Shortcut> for a shortcut,
 * ExecuteShortcutAction runs it, and UnRegisterShortcutAction removes it by shortcut alone. The
 * action receives the shortcut, so one handler can serve several shortcuts. ShortcutsInitialized
 * signals when the key table is ready.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

/// <summary>
/// Members take the underlying values 0 (ShortcutHelp) to 17 (NextItem) in declaration order.
/// Inserting a member in the middle renumbers every later shortcut.
/// </summary>
public enum Shortcut
{
    // Keep the order here in sync with the default shortcut value order
    // in how it is presented to the user and binded to a key
    ShortcutHelp,
    Logout,
    Create,
    Cad,
    Search,
    Workspace,
    Camera,
    Bolo,
    Dev,
    CadStartSessionOrChangeStatus,
    CadEndSession,
    CadSuggestedStatus,
    CadCurrentIncident,
    ZoomIn,
    ZoomOut,
    ResetZoom,
    PreviousItem,
    NextItem,
}

public interface IFeatureShortcutService
{
    event EventHandler? ShortcutsInitialized;

    /// <summary>
    /// Holds the key string for each shortcut, which is the same kind of value that GetShortcut
    /// returns for one shortcut.
    /// </summary>
    IReadOnlyDictionary<Shortcut, string> Shortcuts { get; }

    /// <returns>Key of the specified shortcut</returns>
    string GetShortcut(Shortcut shortcutType);

    /// <summary>
    /// Gets the order an hotkey will be visited at.
    /// </summary>
    /// <returns>the next order number in order starting at 1 to enable keyboard navigation. Returns -1 if the shortcut doesn't belong in the tab order.</returns>
    int GetShortcutIndex(Shortcut shortcutType);

    ///<summary>
    ///  Executes action associated with the specified shortcut
    /// </summary>
    /// <param name="shortcutType">Shortcut which has an associated action</param> 
    void ExecuteShortcutAction(Shortcut shortcutType);

    /// <summary>
    ///  Registers to execute the specified shortcut action
    /// </summary> 
    /// <param name="shortcut">Shortcut type.</param>
    /// <param name="action">Action that will be called.</param>  
    void RegisterShortcutAction(Shortcut shortcut, Action<Shortcut> action);

    /// <summary>
    ///  Removes the action for the specified shortcut
    /// </summary> 
    /// <param name="shortcutType">Shortcut which has an associated action</param> 
    void UnRegisterShortcutAction(Shortcut shortcutType);
}
