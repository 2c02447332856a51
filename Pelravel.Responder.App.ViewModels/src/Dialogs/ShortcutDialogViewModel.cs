/*
 * Builds the keyboard-shortcut groups for a help dialog, once, from the constructor. Groups are
 * added in a fixed order: core navigation, CAD (only when CAD is enabled), media (only when notes
 * are enabled), display (only if it ends up with entries) and editing. Feature shortcuts take
 * their gesture from the shortcut service and their text from a switch. Common shortcuts take both
 * from extension methods, and the editing entries use literal gestures. Any entry whose gesture is
 * null is dropped, and the final group is flagged IsLast.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

namespace Pelravel.Responder.App.ViewModels.Dialogs
{
  public class ShortcutDialogViewModel : BaseDialogViewModel
  {
    private readonly IFeatureShortcutService _shortcutService;
    private readonly IFeatureService         _featureService;

    /// <summary>
    /// ShortcutGroups exposes this same list instance, and the constructor is the only place that
    /// fills it.
    /// </summary>
    private readonly List<ShortcutGroupViewModel> _shortcutGroups = new List<ShortcutGroupViewModel>();

    /// <summary>
    /// Every Shortcut listed in these arrays needs a case in GetFeatureShortcutDescription, or
    /// building the dialog throws ArgumentOutOfRangeException.
    /// </summary>
    private static readonly Shortcut[] CoreNavigationFeatureShortcuts =
    {
      Shortcut.Logout,
      Shortcut.Create,
      Shortcut.Dispatch,
      Shortcut.Search,
      Shortcut.Records
    };

    private static readonly Shortcut[] CadFeatureShortcuts =
    {
      Shortcut.AssignedToMe,
      Shortcut.CreateCallNoPcr,
      Shortcut.EnterCad,
      Shortcut.SuggestedStatus
    };

    private static readonly Shortcut[] MediaFeatureShortcuts =
    {
      Shortcut.PreviousItem,
      Shortcut.NextItem
    };

    private static readonly Shortcut[] DisplayFeatureShortcuts =
    {
      Shortcut.ZoomIn,
      Shortcut.ZoomOut,
      Shortcut.ResetZoom
    };

    public ShortcutDialogViewModel(
      ILogger<ShortcutDialogViewModel> logger, IFeatureShortcutService shortcutService, IFeatureService featureService)
      : base(logger)
    {
      _shortcutService = shortcutService;
      _featureService  = featureService;

      Title = Resources.App_ShortcutHelpDialogTitle;

      // Runs only once, so groups gated by feature flags are not re-evaluated if those flags
      // change later.
      UpdateAvailableShortcuts();
    }

    public ICollection<ShortcutGroupViewModel> ShortcutGroups => _shortcutGroups;

    private void UpdateAvailableShortcuts()
    {
      AddCoreNavigationShortcuts();
      AddCadShortcuts();
      AddMediaShortcuts();
      AddDisplayShortcuts();
      AddEditingShortcuts();

      // Must run after every group has been added, because it flags whichever group is last at
      // that moment, which is the editing group in the current order.
      SetLastGroup();
    }

    private void AddCoreNavigationShortcuts()
    {
      var currentGroup = new ShortcutGroupViewModel(Resources.App_ShortcutsCoreNavigation);

      foreach (Shortcut shortcut in CoreNavigationFeatureShortcuts)
      {
        string gesture = _shortcutService.GetShortcut(shortcut);

        AddFeatureShortcut(currentGroup, shortcut, gesture);
      }

      // Refresh and Save follow the five feature entries and appear only when their gesture
      // definitions are not null.
      AddShortcut(currentGroup, CommonShortcut.Refresh);
      AddShortcut(currentGroup, CommonShortcut.Save);

     _shortcutGroups.Add(currentGroup);
    }

    private void AddCadShortcuts()
    {
      // When CAD is off, the whole CAD group is omitted rather than added empty.
      if (!_featureService.IsCadEnabled())
      {
        return;
      }

      var currentGroup = new ShortcutGroupViewModel(Resources.App_CadShortcuts);

      foreach (Shortcut shortcut in CadFeatureShortcuts)
      {
        string gesture = _shortcutService.GetShortcut(shortcut);
        AddFeatureShortcut(currentGroup, shortcut, gesture);
      }

      _shortcutGroups.Add(currentGroup);
    }

    private void AddMediaShortcuts()
    {
      // The media group depends on the notes feature flag.
      if (!_featureService.IsNotesEnabled())
      {
        return;
      }

      var currentGroup = new ShortcutGroupViewModel(Resources.App_MediaShortcuts);

      foreach (Shortcut shortcut in MediaFeatureShortcuts)
      {
        string gesture = _shortcutService.GetShortcut(shortcut);

        AddFeatureShortcut(currentGroup, shortcut, gesture);
      }

      AddShortcut(currentGroup, CommonShortcut.Crop);
      AddShortcut(currentGroup, CommonShortcut.RotateLeft);
      AddShortcut(currentGroup, CommonShortcut.RotateRight);
      AddShortcut(currentGroup, CommonShortcut.Delete);

      _shortcutGroups.Add(currentGroup);
    }

    private void AddDisplayShortcuts()
    {
      var currentGroup = new ShortcutGroupViewModel(Resources.App_DisplayShortcuts);

      foreach (Shortcut shortcut in DisplayFeatureShortcuts)
      {
        string gesture = _shortcutService.GetShortcut(shortcut);

        AddFeatureShortcut(currentGroup, shortcut, gesture);
      }

      // The core, CAD and media groups are added even when empty, but the display group is added
      // only if at least one zoom shortcut had a gesture.
      if (currentGroup.Shortcuts.Any())
      {
        _shortcutGroups.Add(currentGroup);
      }
    }

    private void AddEditingShortcuts()
    {
      var currentGroup = new ShortcutGroupViewModel(Resources.App_EditingShortcuts);

      // These gestures are literal strings and are not looked up through the shortcut service.
      AddShortcut(currentGroup, Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cut, "Ctrl+X");
      AddShortcut(currentGroup, Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Copy, "Ctrl+C");
      AddShortcut(currentGroup, Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Paste, "Ctrl+V");
      AddShortcut(currentGroup, Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Undo, "Ctrl+Z");
      AddShortcut(currentGroup, Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Redo, "Ctrl+Y");
      AddShortcut(currentGroup, Resources.App_ShortcutSelectAll, "Ctrl+A");
      AddShortcut(currentGroup, Resources.App_ShortcutHomeDesc, "Home");
      AddShortcut(currentGroup, Resources.App_ShortcutEndDesc, "End");
      AddShortcut(currentGroup, Resources.App_MoveNextParagraph, "Ctrl+Down");
      AddShortcut(currentGroup, Resources.App_MovePreviousParagraph, "Ctrl+Up");
      AddShortcut(currentGroup, Resources.App_MoveTop, "Ctrl+Home");
      AddShortcut(currentGroup, Resources.App_MoveEnd, "Ctrl+End");

      _shortcutGroups.Add(currentGroup);
    }

    /// <summary>
    /// The description is resolved before AddShortcut checks the gesture for null, so an unmapped
    /// Shortcut throws even when it has no gesture.
    /// </summary>
    private void AddFeatureShortcut(ShortcutGroupViewModel currentGroup, Shortcut shortcut, string gesture)
    {
      AddShortcut(currentGroup, GetFeatureShortcutDescription(shortcut), gesture);
    }

    private void AddShortcut(ShortcutGroupViewModel currentGroup, CommonShortcut sc)
    {
      AddShortcut(currentGroup, sc.GetShortcutDescription(), sc.GetGestureDefinition());
    }

    /// <summary>
    /// A null gesture hides the entry. Otherwise the gesture string is turned into separate key
    /// labels by GetKeyLabels.
    /// </summary>
    private void AddShortcut(ShortcutGroupViewModel currentGroup, string description, string gesture)
    {
      if (gesture != null)
      {
        var shortcutVM = new ShortcutViewModel
        {
          Description = description,
          KeyLabels = gesture.GetKeyLabels()
        };

        currentGroup.Shortcuts.Add(shortcutVM);
      }
    }

    /// <summary>
    /// Maps each feature shortcut to display text. Unmapped values are logged and then rethrown as
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string GetFeatureShortcutDescription(Shortcut shortcut)
    {
      switch (shortcut)
      {
        case Shortcut.Logout:
          return Resources.App_ShortcutLogout;
        case Shortcut.Create:
          return Resources.App_Create;
        case Shortcut.Dispatch:
          return Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_MenuItem;
        case Shortcut.Search:
          return Pelravel.Responder.Search.ViewModels.Properties.Resources.Search_MenuItem;
        case Shortcut.Records:
          return Pelravel.Responder.Records.ViewModels.Properties.Resources.Records_MenuItem;
        case Shortcut.DevTool:
          return "Dev tools";
        case Shortcut.EnterCad:
          // Joins the two action texts, giving for example "A / B".
          return FormatMultipleActionDescription(
            Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_ChangeUnitStatus,
            Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_StartSession);
        case Shortcut.CreateCallNoPcr:
          return Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_EndSession;
        case Shortcut.SuggestedStatus:
          return Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_SuggestedStatus;
        case Shortcut.AssignedToMe:
          return Pelravel.Responder.Cad.ViewModels.Properties.Resources.Cad_ViewAssignedIncident;
        case Shortcut.ZoomIn:
          return Resources.App_ZoomIn;
        case Shortcut.ZoomOut:
          return Resources.App_ZoomOut;
        case Shortcut.ResetZoom:
          return Resources.App_ResetZoom;
        case Shortcut.PreviousItem:
          return Resources.App_PreviousItem;
        case Shortcut.NextItem:
          return Resources.App_NextItem;
        default:
          _logger.LogError("Description for {shortcut} not found", shortcut);
          throw new System.ArgumentOutOfRangeException(nameof(shortcut), shortcut, null);
      }
    }

    private string FormatMultipleActionDescription(params string[] descriptions)
    {
      return string.Join(" / ", descriptions);
    }

    private void SetLastGroup()
    {
      // The count check guards the Count - 1 index when no group was added.
      if (_shortcutGroups is {Count: > 0})
      {
        _shortcutGroups[ShortcutGroups.Count - 1].IsLast = true;
      }
    }
  }

  /// <summary>
  /// A titled list of shortcut entries. IsLast raises a change notification when it is set.
  /// </summary>
  public class ShortcutGroupViewModel : ViewModelBase
  {
    private bool _isLast;

    public IList<ShortcutViewModel> Shortcuts { get; } = new List<ShortcutViewModel>();

    public ShortcutGroupViewModel(string description)
    {
      GroupDescription = description;
    }

    public string GroupDescription { get; }

    public bool IsLast
    {
      get => _isLast;
      set => SetProperty(ref _isLast, value);
    }
  }

  /// <summary>
  /// Immutable after object initialisation because both properties are init-only.
  /// </summary>
  public class ShortcutViewModel : ViewModelBase
  {
    public string                       Description { get; init; }
    public IEnumerable<string> KeyLabels   { get; init; }
  }
}
