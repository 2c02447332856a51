/*
 * Builds the keyboard shortcut map for the current session and routes shortcut presses to
 * registered actions. When session loading completes, the map is filled with fixed keys plus
 * F-keys handed out in order to whichever features IFeatureService reports enabled. When the
 * session ends the map is emptied, and both steps raise ShortcutsInitialized. Actions live in a
 * separate registry that is never cleared here, so a shortcut can have an action but no key, or
 * the reverse.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
    public class FeatureShortcutService : IFeatureShortcutService, ISessionAware
    {
        private readonly ILogger<FeatureShortcutService> _logger;
        private readonly IFeatureService _featureService;

        private readonly Dictionary<Shortcut, String> _shortcuts = [];
        private readonly Dictionary<Shortcut, Action<Shortcut>> _register = [];

        public event EventHandler? ShortcutsInitialized;
        public IReadOnlyDictionary<Shortcut, string> Shortcuts => _shortcuts;

        public FeatureShortcutService(ILogger<FeatureShortcutService> logger, IFeatureService featureService)
        {
            _logger = logger;
            _featureService = featureService;
        }

        public string? GetShortcut(Shortcut shortcutType)
        {
            if (!_shortcuts.ContainsKey(shortcutType)) return null;
            return _shortcuts[shortcutType];
        }

        /// <summary>
        /// Gives the key's position in the map's enumeration order, or -1 when the shortcut is not
        /// assigned.
        /// </summary>
        public int GetShortcutIndex(Shortcut shortcutType)
        {
            if (!_shortcuts.ContainsKey(shortcutType)) return -1;
            return _shortcuts.Keys.IndexOf(shortcutType);
        }

        /// <summary>
        /// Does nothing when no action is registered.
        /// </summary>
        public void ExecuteShortcutAction(Shortcut shortcutType)
        {
            if (_register.ContainsKey(shortcutType))
            {
                _register[shortcutType](shortcutType);
            }
        }

        /// <summary>
        /// A second registration is logged as an error but still replaces the earlier action.
        /// </summary>
        public void RegisterShortcutAction(Shortcut shortcutType, Action<Shortcut> action)
        {
            if (_register.ContainsKey(shortcutType))
            {
                _logger.LogError("Action already registered for this shortcut");
            }
            _register[shortcutType] = action;
        }

        public void UnRegisterShortcutAction(Shortcut shortcutType)
        {
            if (_register.ContainsKey(shortcutType))
            {
                _register.Remove(shortcutType);
            }
        }

        public void LoadingComplete()
        {
            InitialiseShortcuts();
        }

        public void SessionEnding()
        {
            ClearShortcuts();
        }

        /// <summary>
        /// Entries are only added or overwritten here, so the map relies on being cleared at
        /// session end before the next fill. F1 to F3 already have fixed uses, so the running F-key
        /// index starts at 4. With CAD on, CadSuggestedStatus and CadCurrentIncident share F4 (plain
        /// and Ctrl) and the index moves to 5; if search and notes are then enabled they get F5 and
        /// F6.
        /// Without CAD, search would get F4.
        /// </summary>
        private void InitialiseShortcuts()
        {
            int shortCutIndex = 4;

            _shortcuts[Shortcut.ShortcutHelp] = "Ctrl+OemQuestion";
            _shortcuts[Shortcut.Logout] = "Ctrl+F1";
            _shortcuts[Shortcut.Create] = "F3";

            if (_featureService.IsCadEnabled())
            {
                _shortcuts[Shortcut.Cad] = "F1";
                _shortcuts[Shortcut.CadStartSessionOrChangeStatus] = "Alt+F1";
                _shortcuts[Shortcut.CadEndSession] = "F2";
                _shortcuts[Shortcut.CadSuggestedStatus] = $"F{shortCutIndex}";
                _shortcuts[Shortcut.CadCurrentIncident] = $"Ctrl+F{shortCutIndex++}";
            }

            // The order of these calls decides which F-key each feature receives, since each
            // enabled feature takes the next number.
            CreateFKeyShortcutIfEnabled(Shortcut.Search, () => _featureService.IsSearchEnabled(), ref shortCutIndex);
            // Notes count as enabled when any note type is on or any form is visible on the
            // timeline.
            CreateFKeyShortcutIfEnabled(Shortcut.Workspace, () => _featureService.GetEnabledNoteType() != NoteType.None || _featureService.IsFormsEnabled(), ref shortCutIndex);
            CreateFKeyShortcutIfEnabled(Shortcut.Camera, () => _featureService.IsCarCameraEnabled(), ref shortCutIndex);
            CreateFKeyShortcutIfEnabled(Shortcut.Bolo, () => _featureService.IsBoloEnabled(), ref shortCutIndex);
            CreateFKeyShortcutIfEnabled(Shortcut.Dev, () => _featureService.IsDevToolsEnabled(), ref shortCutIndex);

            _shortcuts[Shortcut.ZoomIn] = "Ctrl+OemPlus";
            _shortcuts[Shortcut.ZoomOut] = "Ctrl+OemMinus";
            _shortcuts[Shortcut.ResetZoom] = "Ctrl+D0";
            _shortcuts[Shortcut.PreviousItem] = "Ctrl+Left";
            _shortcuts[Shortcut.NextItem] = "Ctrl+Right";
            
            ShortcutsInitialized?.Invoke(this, EventArgs.Empty);
        }

        private void CreateFKeyShortcutIfEnabled(Shortcut shortcut, Func<bool> enabled, ref int currentIndex)
        {
            if (enabled())
            {
                _shortcuts[shortcut] = $"F{currentIndex++}";
            }
        }

        /// <summary>
        /// Only the key map is cleared; registered actions are left as they are.
        /// </summary>
        private void ClearShortcuts()
        {
            _shortcuts.Clear();
            ShortcutsInitialized?.Invoke(this, EventArgs.Empty);
        }
    }
}
