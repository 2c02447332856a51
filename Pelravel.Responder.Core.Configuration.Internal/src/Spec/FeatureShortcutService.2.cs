/*
 * Builds the session's keyboard-shortcut map and keeps a separate registry of actions run by
 * shortcut. LoadingComplete fills the map from IFeatureService checks, handing out function keys
 * in sequence so disabled features leave no gaps. SessionEnding clears the map. Both steps raise
 * ShortcutsInitialized so listeners can rebuild. The action registry is independent of the map and
 * is not cleared at session end.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec
{
	/// <summary>
	/// A class providing a uniform way of referencing shortcut keys regardless of the current feature set-up. When
	/// shortcuts for a given action are altered by a feature, this is the central point that should be updated.
	/// </summary>
	public class FeatureShortcutService : IFeatureShortcutService, ISessionAware
	{
		private readonly ILogger<FeatureShortcutService> _logger;
		private readonly IFeatureService _featureService;
		/// <summary>
		/// Shortcut to its key-gesture string, such as "Ctrl+F1" or "F5".
		/// </summary>
		private readonly Dictionary<Shortcut, string> _shortcuts;
		/// <summary>
		/// Holds one action per shortcut; a second registration replaces the first.
		/// </summary>
		private readonly Dictionary<Shortcut, Action<Shortcut>> _register;

		public event EventHandler ShortcutsInitialized;

		public FeatureShortcutService(ILogger<FeatureShortcutService> logger, IFeatureService featureService)
		{
			_logger = logger;
			_featureService = featureService;
			_shortcuts = new Dictionary<Shortcut, string>();
			_register = new Dictionary<Shortcut, Action<Shortcut>>();
		}

		public IReadOnlyDictionary<Shortcut, string> Shortcuts => _shortcuts;

		public string GetShortcut(Shortcut shortcutType)
		{
			return _shortcuts.ContainsKey(shortcutType) ? _shortcuts[shortcutType] : null;
		}

		/// <summary>
		/// Returns the key's position in the map's key enumeration, which follows the additions
		/// made in InitialiseShortcuts, or -1 when the shortcut has no key assigned.
		/// </summary>
		public int GetShortcutIndex(Shortcut shortcutType)
		{
			return _shortcuts.ContainsKey(shortcutType) ? _shortcuts.Keys.IndexOf(shortcutType) : -1;
		}

		public void ExecuteShortcutAction(Shortcut shortcutType)
		{
			if (_register.ContainsKey(shortcutType))
				_register[shortcutType](shortcutType);
		}

		/// <summary>
		/// A duplicate registration is logged as an error but still overwrites the earlier action.
		/// </summary>
		public void RegisterShortcutAction(Shortcut shortcutType, Action<Shortcut> action)
		{
			if (_register.ContainsKey(shortcutType))
				_logger.LogError("Action already registered for this shortcut");

			_register[shortcutType] = action;
		}

		public void UnRegisterShortcutAction(Shortcut shortcutType)
		{
			if (_register.ContainsKey(shortcutType))
				_register.Remove(shortcutType);
		}

		public void LoadingComplete()
		{
			InitialiseShortcuts();
		}

		public void SessionEnding()
		{
			ClearShortcuts();
		}

		#region Private methods

		private void InitialiseShortcuts()
		{
			// Sequential F keys start at F4; F1 and F2 go to CAD shortcuts and F3 always goes to
			// GotoMCT.
			var currentIndex = 4;

			_shortcuts[Shortcut.OpenHelp] = "Ctrl+OemQuestion";   // Always help
			_shortcuts[Shortcut.OpenAbout] = "Ctrl+F1";			  // Always about
			_shortcuts[Shortcut.GotoMCT] = "F3";

			if (_featureService.IsCadEnabled())
			{
				_shortcuts[Shortcut.CadQueue] = "F1";
				_shortcuts[Shortcut.CadManageAgency] = "Alt+F1";
				_shortcuts[Shortcut.CadAddIncident] = "F2";
				// The strip toggle and remove-incident share one F number, plain and with Ctrl,
				// and then the counter advances once.
				_shortcuts[Shortcut.HideShowStrip] = "F" + currentIndex;
				_shortcuts[Shortcut.CadRemoveIncident] = "Ctrl+F" + currentIndex;

				currentIndex++;
			}

			// Search, Notes and Forms may or may not be enabled
			CreateFKeyShortcutIfEnabled(Shortcut.GotoSearch, () => _featureService.IsSearchEnabled(), ref currentIndex);
			// Example: with CAD, search and forms on and dev tools off, the strip gets F4, search
			// F5 and forms F6; with CAD off, search gets F4 and forms F5.
			CreateFKeyShortcutIfEnabled(Shortcut.GotoForms, () => _featureService.IsNotesEnabled() || _featureService.IsFormsEnabled(), ref currentIndex);
			CreateFKeyShortcutIfEnabled(Shortcut.GotoDemoMode, () => _featureService.IsDevToolsEnabled(), ref currentIndex);

			_shortcuts[Shortcut.ZoomIn] = "Ctrl+OemPlus";   // Always zoom in
			_shortcuts[Shortcut.ZoomOut] = "Ctrl+OemMinus"; // Always zoom out
			_shortcuts[Shortcut.ResetZoom] = "Ctrl+D0";     // Always reset zoom
			_shortcuts[Shortcut.GotoPrev] = "Ctrl+Left";    // Always goto prevoiuse page
			_shortcuts[Shortcut.GotoNext] = "Ctrl+Right";   // Always goto next page

			// Raised only after every entry is in place.
			ShortcutsInitialized?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Assigns the next free F key only when the predicate holds, and advances the counter only
		/// then, so later shortcuts move down to fill the gap.
		/// </summary>
		private void CreateFKeyShortcutIfEnabled(Shortcut shortcut, Func<bool> enabled, ref int currentIndex)
		{
			if (enabled())
			{
				_shortcuts[shortcut] = $"F{currentIndex}";
				currentIndex++;
			}
		}

		/// <summary>
		/// Raises the same event as initialisation so listeners see the now-empty map.
		/// </summary>
		private void ClearShortcuts()
		{
			_shortcuts.Clear();
			ShortcutsInitialized?.Invoke(this, EventArgs.Empty);
		}

		#endregion
	}
}
