/*
 * Builds the help dialog's list of keyboard-shortcut groups once, when the view model is
 * constructed. The constructor calls UpdateAvailableShortcuts, which adds each group in a fixed
 * order. Groups for switched-off features are skipped, and some groups are dropped when they end
 * up empty. Gestures for feature shortcuts come from the shortcut service, and a gesture of null
 * leaves that entry out. Rich-text entries are assembled by ShortcutHelper from paired "_Label"
 * and "_Shortcut" resource keys. After all groups are added, the final group is flagged so the
 * view can treat it differently.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Global.Properties;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;
using ServiceShortcut = Pelravel.Responder.Core.Configuration.Services.Shortcut;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Resources = Pelravel.Responder.App.ViewModels.Global.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs
{
    /// <summary>
    /// Dialog view model whose only public output is ShortcutGroups; nothing changes the list after
    /// the constructor finishes.
    /// </summary>
    public class ShortcutDialogViewModel : BaseDialogViewModel
    {
        private readonly IFeatureShortcutService _shortcutService;
        private readonly IFeatureService _featureService;
        /// <summary>
        /// Insertion order is display order, so the order of the Add* calls in
        /// UpdateAvailableShortcuts decides how groups appear.
        /// </summary>
        private readonly List<ShortcutGroupViewModel> _shortcutGroups = new();


        public ShortcutDialogViewModel(ILogger<ShortcutDialogViewModel> logger, IUiContext uiContext, IFeatureShortcutService shortcutService, IFeatureService featureService) : base(logger, uiContext)
        {
            _shortcutService = shortcutService;
            _featureService = featureService;
            Title = Resources.App_ShortcutHelpDialogTitle;
            // Feature switches and gestures are read once here, so switching a feature on or off
            // later does not change an already-built dialog.
            UpdateAvailableShortcuts();
        }

        /// <summary>
        /// Array order is the order of the rows within the group; each value also needs a case in
        /// GetFeatureShortcutDescription or building the dialog throws.
        /// </summary>
        private static readonly ServiceShortcut[] CoreNavigationFeatureShortcuts =
        [
            ServiceShortcut.Logout,
            ServiceShortcut.Create,
            ServiceShortcut.Cad,
            ServiceShortcut.Search,
            ServiceShortcut.Workspace,
            ServiceShortcut.Camera
        ];

        private static readonly ServiceShortcut[] CadFeatureShortcuts =
        [
            ServiceShortcut.CadCurrentIncident,
            ServiceShortcut.CadEndSession,
            ServiceShortcut.CadStartSessionOrChangeStatus,
            ServiceShortcut.CadSuggestedStatus
        ];

        private static readonly ServiceShortcut[] MediaFeatureShortcuts =
        [
            ServiceShortcut.PreviousItem,
            ServiceShortcut.NextItem,
        ];

        private static readonly ServiceShortcut[] DisplayFeatureShortcuts =
        [
            ServiceShortcut.ZoomIn,
            ServiceShortcut.ZoomOut,
            ServiceShortcut.ResetZoom
        ];

        /// <summary>
        /// Exposes the backing list itself rather than a copy.
        /// </summary>
        public ICollection<ShortcutGroupViewModel> ShortcutGroups => _shortcutGroups;

        /// <summary>
        /// Adds all possible keyboard shortcuts available
        /// </summary>
        private void UpdateAvailableShortcuts()
        {
            // Every Add* call must run before SetLastGroup, otherwise IsLast would land on a group
            // that is not the final one.
            AddCoreNavigationShortcuts();
            AddCadShortcuts();
            AddMediaShortcuts();
            AddDisplayShortcuts();
            AddEditingShortcuts();
            AddRichTextShortcuts();
            SetLastGroup();
        }

        private void AddCoreNavigationShortcuts()
        {
            // This group is always added, even when every gesture lookup returns null and it holds
            // no rows.
            var group = new ShortcutGroupViewModel(Resources.App_ShortcutsCoreNavigation);

            foreach (var shortcut in CoreNavigationFeatureShortcuts)
            {
                var gesture = _shortcutService.GetShortcut(shortcut);
                AddFeatureShortcut(group, shortcut, gesture);
            }

            _shortcutGroups.Add(group);
        }

        private void AddCadShortcuts()
        {
            // CAD group is omitted entirely when the CAD feature is off.
            if (!_featureService.IsCadEnabled()) return;

            var group = new ShortcutGroupViewModel(Resources.App_CadShortcuts);

            foreach (var shortcut in CadFeatureShortcuts)
            {
                var gesture = _shortcutService.GetShortcut(shortcut);
                AddFeatureShortcut(group, shortcut, gesture);
            }

            _shortcutGroups.Add(group);
        }

        private void AddMediaShortcuts()
        {
            // Media shortcuts are shown only when some note type is enabled; NoteType.None hides
            // the whole group.
            if (_featureService.GetEnabledNoteType() == NoteType.None) return;

            var group = new ShortcutGroupViewModel(Resources.App_MediaShortcuts);

            foreach (var shortcut in MediaFeatureShortcuts)
            {
                var gesture = _shortcutService.GetShortcut(shortcut);
                AddFeatureShortcut(group, shortcut, gesture);
            }

            AddShortcut(group, CommonShortcut.PlayPause);
            AddShortcut(group, CommonShortcut.SeekForwards);
            AddShortcut(group, CommonShortcut.SeekBackwards);

            _shortcutGroups.Add(group);
        }

        private void AddDisplayShortcuts()
        {
            var group = new ShortcutGroupViewModel(Resources.App_DisplayShortcuts);

            foreach (var shortcut in DisplayFeatureShortcuts)
            {
                var gesture = _shortcutService.GetShortcut(shortcut);
                AddFeatureShortcut(group, shortcut, gesture);
            }

            // Unlike the core and editing groups, the display group is added only if at least one
            // zoom shortcut has a gesture.
            if (group.Shortcuts.Any())
            {
                _shortcutGroups.Add(group);
            }
        }

        private void AddEditingShortcuts()
        {
            var group = new ShortcutGroupViewModel(Resources.App_EditingShortcuts);

            // Editing gestures are fixed literals rather than service lookups, so this group is
            // always shown with all twelve rows.
            AddShortcut(group, Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cut, "Ctrl+X");
            AddShortcut(group, Infrastructure.ViewModels.Properties.Resources.Infrastructure_Copy, "Ctrl+C");
            AddShortcut(group, Infrastructure.ViewModels.Properties.Resources.Infrastructure_Paste, "Ctrl+V");
            AddShortcut(group, Infrastructure.ViewModels.Properties.Resources.Infrastructure_Undo, "Ctrl+Z");
            AddShortcut(group, Infrastructure.ViewModels.Properties.Resources.Infrastructure_Redo, "Ctrl+Y");
            AddShortcut(group, Resources.App_ShortcutSelectAll, "Ctrl+A");
            AddShortcut(group, Resources.App_ShortcutHomeDesc, "Home");
            AddShortcut(group, Resources.App_ShortcutEndDesc, "End");
            AddShortcut(group, Resources.App_MoveNextParagraph, "Ctrl+Down");
            AddShortcut(group, Resources.App_MovePreviousParagraph, "Ctrl+Up");
            AddShortcut(group, Resources.App_MoveTop, "Ctrl+Home");
            AddShortcut(group, Resources.App_MoveEnd, "Ctrl+End");

            _shortcutGroups.Add(group);
        }

        private void AddRichTextShortcuts()
        {
            // The rich-text group is skipped when the feature is off, and is also skipped when no
            // complete label/shortcut pair is found in the resources.
            if (!_featureService.IsRichTextEnabled()) return;
            var group = new ShortcutGroupViewModel(Resources.App_RichTextShortcuts);
            // Sorting by description gives a stable alphabetical order regardless of the order in
            // which the resource set enumerates its entries.
            var concatenatedShortcuts = ShortcutHelper
                .GetShortcuts(Infrastructure.Util.Properties.RichTextKeyboardShortcuts.ResourceManager)
                .OrderBy(x => x.Description);

            foreach (var concatenatedShortcut in concatenatedShortcuts)
            {
                group.Shortcuts.Add(concatenatedShortcut);
            }

            if (group.Shortcuts.Count > 0)
            {
                _shortcutGroups.Add(group);
            }
        }

        /// <summary>
        /// Looks up the localized description first, so an unmapped shortcut throws before anything
        /// is added to the group.
        /// </summary>
        private void AddFeatureShortcut(ShortcutGroupViewModel currentGroup, ServiceShortcut shortcut, string gesture)
        {
            var description = GetFeatureShortcutDescription(shortcut);
            AddShortcut(currentGroup, description, gesture);
        }

        private void AddShortcut(ShortcutGroupViewModel currentGroup, CommonShortcut sc)
        {
            // The CommonShortcut extension methods supply both the description and the gesture
            // string.
            AddShortcut(currentGroup, sc.GetShortcutDescription(), sc.GetGestureDefinition());
        }

        private void AddShortcut(ShortcutGroupViewModel currentGroup, string description, string? gesture)
        {
            // A null gesture means the shortcut has no binding; the entry is silently left out
            // instead of being shown with empty keys.
            if (gesture is not null)
            {
                var viewModel = new ShortcutViewModel()
                {
                    Description = description,
                    KeyLabels = gesture.GetKeyLabels()
                };
                currentGroup.Shortcuts.Add(viewModel);
            }
        }

        private string GetFeatureShortcutDescription(ServiceShortcut shortcut)
        {
            // Maps each service shortcut to its localized text; CadStartSessionOrChangeStatus yields
            // two joined action names, and any value without an arm falls through to the throwing
            // helper.
            return shortcut switch
            {
                ServiceShortcut.Logout => Resources.App_ShortcutLogout,
                ServiceShortcut.Create => Resources.App_Create,
                ServiceShortcut.Cad => Cad.Properties.Resources.Cad_MenuItem,
                ServiceShortcut.Search => Search.Properties.Resources.Search_MenuItem,
                ServiceShortcut.Workspace => Records.Properties.Resources.Records_MenuItem,
                ServiceShortcut.Camera => Camera.Properties.Resources.Camera_MenuLabel,
                ServiceShortcut.Dev => "Dev tools",
                ServiceShortcut.CadStartSessionOrChangeStatus => FormatMultipleActionDescription(Cad.Properties.Resources.Cad_ChangeUnitStatus, Cad.Properties.Resources.Cad_StartSession),
                ServiceShortcut.CadEndSession => Cad.Properties.Resources.Cad_EndSession,
                ServiceShortcut.CadSuggestedStatus => Cad.Properties.Resources.Cad_SuggestedStatus,
                ServiceShortcut.CadCurrentIncident => Cad.Properties.Resources.Cad_ViewAssignedIncident,
                ServiceShortcut.ZoomIn => Resources.App_ZoomIn,
                ServiceShortcut.ZoomOut => Resources.App_ZoomOut,
                ServiceShortcut.ResetZoom => Resources.App_ResetZoom,
                ServiceShortcut.PreviousItem => Resources.App_PreviousItem,
                ServiceShortcut.NextItem => Resources.App_NextItem,
                _ => ThrowUnknownShortcutKey(shortcut)
            };
        }

        /// <summary>
        /// Formats multiple action descriptions into a single gesture description. ex: "Action 1 / Action 2 / Action 3"
        /// </summary>
        /// <param name="descriptions">List of descriptions</param>
        /// <returns>All descriptions joined with a separator</returns>
        private string FormatMultipleActionDescription(params string[] descriptions)
        {
            // For example, the arguments "Change status" and "Start session" produce "Change
            // status / Start session".
            return string.Join(" / ", descriptions);
        }

        private void SetLastGroup()
        {
            // Skips an empty list; otherwise only the final group gets IsLast set, and the others
            // keep the default false.
            if (_shortcutGroups is { Count:> 0 })
            {
                _shortcutGroups[ShortcutGroups.Count - 1].IsLast = true;
            }
        }
        /// <summary>
        /// Declared to return string so it can sit as the default arm of the switch expression; it
        /// logs the shortcut value, then always throws.
        /// </summary>
        private string ThrowUnknownShortcutKey(ServiceShortcut shortcut)
        {
            _logger.LogError("Description for {shortcut} not found", shortcut);
            throw new ArgumentOutOfRangeException(nameof(shortcut), shortcut, null);
        }
    }

    /// <summary>
    /// One titled section of the dialog; the dialog fills Shortcuts after construction, and IsLast
    /// uses SetProperty so the view is notified when it changes.
    /// </summary>
    public class ShortcutGroupViewModel : BaseViewModel
    {
        private bool _isLast;

        /// <summary>
        /// Creates a new <see cref="ShortcutGroupViewModel"/>.
        /// </summary>
        /// <param name="description">The group description</param>
        public ShortcutGroupViewModel(string description)
        {
            GroupDescription = description;
        }

        /// <summary>
        /// Gets the group description
        /// </summary>
        public string GroupDescription { get; }

        /// <summary>
        /// Gets the shortcuts for the group.
        /// </summary>
        public IList<ShortcutViewModel> Shortcuts { get; } = [];

        /// <summary>
        /// Gets or sets whether the shortcut group is last.
        /// </summary>
        public bool IsLast
        {
            get => _isLast;
            set => SetProperty(ref _isLast, value);
        }
    }

    public class ShortcutViewModel : BaseViewModel
    {
        /// <summary>
        /// Gets or sets the description associated with the shortcut.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets or sets the string representing a key combination for a shortcut within the UI.
        /// This string is intended to be displayed to the user, with all the keys represented in the sequence of how they need to be pressed.
        /// For instance, if the shortcut is: Shft + Left Ctrl + Z, the label of the shortcut should be: Shft + Ctrl + Z.
        /// You should never have to set this manually. Use the gesture extension to obtain the string.
        /// </summary>
        public IEnumerable<string>? KeyLabels { get; set; }
    }

    /// <summary>
    /// Builds shortcut rows from resource entries named "&lt;key&gt;_Label" (description) and
    /// "&lt;key&gt;_Shortcut" (gesture), pairing the two entries through their shared key.
    /// </summary>
    public static class ShortcutHelper
    {
        private const string LabelSuffix = "_Label";
        private const string ShortcutSuffix = "_Shortcut";

        /// <summary>
        /// Retrieves a collection of <see cref="ShortcutViewModel"/> objects from the provided resource manager.
        /// Each shortcut contains a description and key labels associated with the shortcut.
        /// </summary>
        /// <param name="resourceManager">The resource manager used to get localized strings.</param>
        /// <returns>An enumerable collection of <see cref="ShortcutViewModel"/> instances.</returns>
        public static IEnumerable<ShortcutViewModel> GetShortcuts(ResourceManager resourceManager)
        {
            // Holds partially built rows across entries, so a label and its gesture can arrive in
            // either order.
            var shortcuts = new Dictionary<string, ShortcutViewModel>();
            // Tries the current UI culture without walking parent cultures, then falls back to the
            // invariant set; if both are null, the sequence is empty.
            var resourceSet = resourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, false)
                ?? resourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, false);

            if (resourceSet == null)
            {
                yield break;
            }

            // A row is yielded only on the entry that completes its pair. For example,
            // "Bold_Label" alone leaves KeyLabels null and nothing is emitted, and the later
            // "Bold_Shortcut" completes the row and yields it.
            foreach (System.Collections.DictionaryEntry entry in resourceSet)
            {
                var shortcut = CreateOrUpdateShortcut(shortcuts, entry);
                if (shortcut is { Description: not null, KeyLabels: not null })
                {
                    yield return shortcut;
                }
            }
        }

        /// <summary>
        /// Returns the row touched by this entry, or null when the entry has a null value or
        /// matches neither suffix.
        /// </summary>
        private static ShortcutViewModel? CreateOrUpdateShortcut(Dictionary<string, ShortcutViewModel> shortcuts, System.Collections.DictionaryEntry entry)
        {
            var key = entry.Key.ToString();
            var value = entry.Value?.ToString();
            ShortcutViewModel? shortcut = null;

            if (key != null && value != null)
            {
                // Entries matching neither suffix are ignored; the suffix is removed so both
                // halves map to the same dictionary key.
                if (key.EndsWith(LabelSuffix))
                {
                    key = key.Replace(LabelSuffix, string.Empty);
                    // Creates the row on first sight of either half; the other half then finds it
                    // and fills the remaining property.
                    if (!shortcuts.TryGetValue(key, out shortcut))
                    {
                        shortcut = new ShortcutViewModel();
                        shortcuts[key] = shortcut;
                    }
                    shortcut.Description = value;
                }
                else if (key.EndsWith(ShortcutSuffix))
                {
                    key = key.Replace(ShortcutSuffix, string.Empty);
                    if (!shortcuts.TryGetValue(key, out shortcut))
                    {
                        shortcut = new ShortcutViewModel();
                        shortcuts[key] = shortcut;
                    }
                    // The gesture text goes through the same GetKeyLabels conversion that the
                    // dialog's own AddShortcut uses.
                    shortcut.KeyLabels = value.GetKeyLabels();
                }
            }

            return shortcut;
        }
    }
}
