/*
 * Maps each Shortcut value to display text and an index, and runs actions registered per Shortcut.
 * Each action receives the Shortcut it was registered for, and UnRegisterShortcutAction removes
 * it. ShortcutsInitialized signals that the Shortcuts map has been filled.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface IFeatureShortcutService
{
    event EventHandler ShortcutsInitialized;

    IReadOnlyDictionary<Shortcut, string> Shortcuts { get; }

    string GetShortcut(Shortcut shortcutType);

    int GetShortcutIndex(Shortcut shortcutType);

    void ExecuteShortcutAction(Shortcut shortcutType);

    void RegisterShortcutAction(Shortcut shortcut, Action<Shortcut> action);

    void UnRegisterShortcutAction(Shortcut shortcutType);
}
