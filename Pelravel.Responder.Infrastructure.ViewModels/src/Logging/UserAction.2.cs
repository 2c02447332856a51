/*
 * User actions recorded on log scopes, such as CloseDialog when a dialog closes. Members take
 * implicit values from zero in declaration order, so inserting one anywhere but the end shifts
 * every later value. That matters wherever the numbers, rather than the names, are stored or
 * compared.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Logging;
public enum UserAction
{
    //modal
    CancelPinCreation,
    CloseDialog,
    ShowPersonSearch,
    ShowSpecPersonSearch,
    GoBackToSearchScreen,

    //page
    GoHome,
    GoBack,
    GoToAbout,
    GoToPastSearch,
    SubmitSearch,
    CreateFromSearch,
    ClearSearchForm,
    GoToEditSearch,
    SubmitCreatedPin,

    //Auth
    Login,
    ForgotPin,
    Logout,
    Shutdown,

    MenuNavigation,

    ToggleLightDarkMode,

    ReAuthenticate,

    //CAD
    CadBookOn,
    CadBookOff,
    CadAddComment,

    NavigateToCad,
    SetUnitStatus,

    //Workflow
    AddDisposition,
    RemoveDisposition,

    //Notification
    CheckForUpdates,
    Update,

    //Account Settings
    SetMonitoredAreas,

    //Operational Notes
    CreatingNewIr,

    LinkingIrToNote,

    //CreateNew
    LinkingNewIrToNote,

    LinkingConflictingRecord,

    UnlinkingIrFromNote,

    UndoUnlinkIrFromNote,

    SubmitEditIr,

    CancelEditIr,

    OpeningNoteLinksDialog,

    //Shortcuts
    GoToShortcutHelp,

    UpdateTags,

    //Forms
    Workflow,

    FormDuplicate,

    SelfInitiate
}
