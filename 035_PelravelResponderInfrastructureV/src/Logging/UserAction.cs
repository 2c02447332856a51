/*
 * Defines UserAction, the catalog of user interactions that can be identified when activity is
 * recorded, loosely grouped by feature through name prefixes such as About, Cad, EntitySearch and
 * Map. Almost every member carries an explicit integer from 0 to 256; three take implicit values.
 * A handful also carry DescriptionAttribute help text that reflection can read at run time.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Logging;

/// <summary>
/// The numbers carry the meaning once a value leaves the process as an integer: casting 28 back
/// gives Logout only while Logout keeps 28. Renumbering or reusing a value therefore silently
/// changes what earlier records decode to, so existing numbers stay fixed and new members go at the
/// end.
/// </summary>
public enum UserAction
{
    /// <summary>
    /// The About entries fill 0 through 9 without gaps. AboutShowMore takes 0, which is also
    /// default(UserAction), so an uninitialized UserAction field reads as AboutShowMore rather than
    /// as no action.
    /// </summary>
    AboutShowMore = 0,
    AboutShowHelp = 1,
    AboutCopy = 2,
    AboutMailTo = 3,
    AboutShowEula = 4,
    AboutShowDeps = 5,
    AboutShowPrivacy = 6,
    AboutCopyInfo = 7,
    AboutGoToLocationSettings = 8,
    /// <summary>
    /// DescriptionAttribute from System.ComponentModel attaches help text to a member. Code can
    /// read it with
    /// typeof(UserAction).GetField(name).GetCustomAttribute&lt;DescriptionAttribute&gt;(), which
    /// returns null for the many members that have none, so any reader needs a fallback.
    /// </summary>
    [Description(
        "Use Refresh Location Access button to request access to this device's GPS. This will not do anything on devices with no GPS.")]
    AboutRefreshLocationAccess = 9,
    Cancel = 10,
    CancelPinCreation = 11,
    ChangeNmeaPort = 12,
    CloseDialog = 13,
    ShowPersonSearch = 14,
    ShowSpecPersonSearch = 15,
    GoBackToSearchScreen = 16,
    GoHome = 17,
    [Description("Navigate to a section or screen using the back arrow.")]
    GoBack = 18,
    [Description("View About details by navigating to the About option in the More menu.")]
    GoToAbout = 19,
    GoToPastSearch = 20,
    SubmitSearch = 21,
    [Description(
        "To create a new record, while in the search tab, perform a search. Then, if matching records are returned, click to create a match.")]
    CreateFromSearch = 22,
    ClearSearchForm = 23,
    GoToEditSearch = 24,
    SubmitCreatedPin = 25,
    /// <summary>
    /// A verbatim string; with no quotes or backslashes inside, it reads the same as a regular
    /// literal.
    /// </summary>
    [Description(@"Use the Biometrics, Enter Pin, Persistent Login, or Use Your Login buttons to login.")]
    Login = 26,
    [Description("Enter an email address so a new pin can be sent. Use your login name or email address to recover your PIN.")]
    ForgotPin = 27,
    /// <summary>
    /// Inside a verbatim string a doubled quote stands for one quote character, so the stored text
    /// contains "Sign Out" with its quotes.
    /// </summary>
    [Description(@"Log out of the application from the main menu. When standalone, choose ""Sign Out"" to log out.")]
    Logout = 28,
    Shutdown = 29,
    [Description("Use menus to navigate between screens.")]
    MenuNavigation = 30,
    ToggleLightDarkMode = 31,
    ReAuthenticate = 32,
    /// <summary>
    /// Members that share a prefix are not always contiguous: Cad entries sit at 33 to 40 and again
    /// scattered from 195 up to 254, so grouping by feature has to go by name, not by numeric
    /// range.
    /// </summary>
    CadBookOn = 33,
    CadBookOff = 34,
    CadAddComment = 35,
    CadIncidentMapShowChildDetails = 36,
    CadAddOrEditPerson = 37,
    CadAddOrEditVehicle = 38,
    CadAddOrEditIncidentDetails = 39,
    CadCreateIncident = 40,
    NavigateToCad = 41,
    SetUnitStatus = 42,
    AddDisposition = 43,
    RemoveDisposition = 44,
    CheckForUpdates = 45,
    Update = 46,
    SetMonitoredAreas = 47,
    CreatingNewIr = 48,
    LinkingIrToNote = 49,
    LinkingNewIrToNote = 50,
    LinkingConflictingRecord = 51,
    UnlinkingIrFromNote = 52,
    UndoUnlinkIrFromNote = 53,
    SubmitEditIr = 54,
    CancelEditIr = 55,
    OpeningNoteLinksDialog = 56,
    GoToShortcutHelp = 57,
    UpdateTags = 58,
    Workflow = 59,
    FormDuplicate = 60,
    SelfInitiate = 61,
    SignOutStart = 62,
    ExitWithoutSignOut = 63,
    SignOutFinish = 64,
    MenuItemChecked = 65,
    PrinterChoiceChecked = 66,
    AddressFieldDialogClear = 67,
    AddressFieldDialogOk = 68,
    AddressFieldDialogSetCurrentLocation = 69,
    AddressFieldJurisdictionDialogChoose = 70,
    /// <summary>
    /// These three members have no explicit value, so each takes the previous value plus one: 70 +
    /// 1 = 71 here, then 72 and 73, which lines up with ChangeNarrativeType = 74. If another
    /// unnumbered member were inserted above them, they would shift to 72, 73 and 74. C# would then
    /// accept the duplicate 74 shared with ChangeNarrativeType without any error.
    /// </summary>
    ListFieldItemRemove,
    ListFieldItemView,
    ListFieldAdd,
    ChangeNarrativeType = 74,
    MagicModeNext = 75,
    MagicModePrevious = 76,
    MagicModeClose = 77,
    LoginHello = 78,
    LoginResumeUsePin = 79,
    StatusBarPromptForUpdate = 80,
    MapContextSetDemoLocation = 81,
    MapContextResetDemoLocation = 82,
    MapRoutingNavigate = 83,
    MapRoutingEnd = 84,
    MapTrackingResumeAutoPan = 85,
    MapTrackingEnd = 86,
    SetFeatureLayersRefresh = 87,
    AppScaleZoomIn = 88,
    AppScaleZoomOut = 89,
    AppScaleReset = 90,
    CreateMenuItem = 91,
    CommsStateAuthenticate = 92,
    Shortcut = 93,
    SignatureFieldOk = 94,
    SignatureFieldClear = 95,
    AuthBannerDismiss = 96,
    DemoSubMenuItem = 97,
    DevToolsSubMenuItem = 98,
    AddressFieldShowInput = 99,
    AddressFieldShowMapInInput = 100,
    AddressFieldClear = 101,
    AddressSearch = 102,
    AddressSearchClose = 103,
    IncidentRouting = 104,
    EntitySearchHistory = 105,
    EntitySearchQuery = 106,
    EntitySearchSearch = 107,
    EntitySearchScan = 108,
    EntitySearchDismiss = 109,
    EntitySearchUnDismiss = 110,
    EntitySearchUnlink = 111,
    EntitySearchViewLinked = 112,
    SignatureFieldShowDialog = 113,
    SimpleFormSubmit = 114,
    MapBasemapChange = 115,
    MapFeatureOpenMapDetailsControl = 116,
    MapFeatureLayerUpdateLayers = 117,
    MapRoutingExecute = 118,
    MapViewpointHome = 119,
    MapViewpointZoomIn = 120,
    MapViewpointZoomOut = 121,
    BaseMultiSelectionDialogConfirm = 122,
    MainMenuExecute = 123,
    NavigationMenuNavigate = 124,
    NoteLinkUndoRemove = 125,
    NoteLinkUnlink = 126,
    AgencySwitchClick = 127,
    CloseMapTab = 128,
    RecordsEntityCopyToExisting = 129,
    RecordsEntityAddToNew = 130,
    SelectEntitiesClear = 131,
    SelectEntitiesSelectAll = 132,
    SelectEntitiesSubmit = 133,
    BaseFormOverrideToDo = 134,
    DisplayCFSRetryLoad = 135,
    /// <summary>
    /// Close has its own number, separate from Cancel (10) and CloseDialog (13), so the three stay
    /// apart when values are compared or counted.
    /// </summary>
    [Description("Close the current menu.")]
    Close = 136,
    DisplayCFSUseForm = 137,
    FormInfoCopy = 138,
    NoteItemPlay = 139,
    NoteItemPause = 140,
    NoteItemStop = 141,
    EditLinkedRecordRemove = 142,
    FixConflictRemove = 143,
    FixConflictLink = 144,
    ViewLinkedAdd = 145,
    ViewLinkedChoose = 146,
    RecordMediaStart = 147,
    RecordMediaStop = 148,
    NoteMarkDone = 149,
    NoteMarkToDo = 150,
    NoteCopyId = 151,
    NoteOverrideToDo = 152,
    FormAction = 153,
    VictimReceiptIssue = 154,
    VictimReceiptIssueOrMagicMode = 155,
    VictimReceiptIssueChecked = 156,
    VictimReceiptView = 157,
    FormPrint = 158,
    RecordSearchAddNew = 159,
    RecordSearchChoose = 160,
    AudioPlayerPause = 161,
    AudioPlayerPlay = 162,
    AudioPlayerToggle = 163,
    AudioPlayerStop = 164,
    NoteLinkedRecordOpen = 165,
    FileImportImport = 166,
    FileImportRemove = 167,
    FileImportOpen = 168,
    PhotoTake = 169,
    EditTagsUpdate = 170,
    GalleryNext = 171,
    GalleryPrevious = 172,
    GalleryDelete = 173,
    NoteAddPhoto = 174,
    NoteNewRecording = 175,
    NoteRecordVideo = 176,
    NoteChooseMedia = 177,
    NoteLinkToRecord = 178,
    NoteEditTags = 179,
    BarcodeScanParseFile = 180,
    BarcodeScanNavigateResult = 181,
    EntitySearchRetry = 182,
    StateLinkAuthenticate = 183,
    SearchResultTextCopyLine = 184,
    SearchErrorRetry = 185,
    SearchResultAddToRecord = 186,
    SearchResultView = 187,
    SearchResponseHighlightSearchTag = 188,
    BarcodeResultAddToReport = 189,
    BarcodeScanStartSearch = 190,
    SearchResultTextMoveNext = 191,
    SearchResultTextMovePrevious = 192,
    SearchResponseShowDetail = 193,
    SearchAddInputToRecord = 194,
    CopyCadComment = 195,
    CopyToCurrentIncident = 196,
    CadEntityCopyCreateIncident = 197,
    CadInvolvementQuery = 198,
    MyIncidentsShowDetails = 199,
    MyIncidentsGoToMonitor = 200,
    CadMonitorFilterClose = 201,
    CadMonitorFilterDetails = 202,
    CadMonitorFilterReset = 203,
    [Description("Click to set which neighborhoods or monitored areas are displayed.")]
    SubFilterOpenMonitorAreas = 204,
    CadAssignedNotificationNavigate = 205,
    CadStatusBarChangeStatus = 206,
    AddressFlyoutShowDetails = 207,
    AddressFlyoutCloseDetails = 208,
    AddressFlyoutShowDirections = 209,
    CadDetailsCopyIncidentNumber = 210,
    CadDetailsGenerateReportNumber = 211,
    CadIncidentNavigateDetails = 212,
    CadIncidentNavigateDetailsTab = 213,
    CadIncidentShowDetails = 214,
    CadIncidentNavigateExpanded = 215,
    CadIncidentSelfAssign = 216,
    CadIncidentContextNavigateExpanded = 217,
    CadIncidentContextNavigateMap = 218,
    CadIncidentContextDirections = 219,
    CadIncidentContextMoreInfo = 220,
    CadUnitShow = 221,
    CadIncidentSearchShow = 222,
    EditIncident = 223,
    [Description("Click to enable all incidents to show on the map.")]
    SubFilterSelectAll = 224,
    [Description("Click to remove all incidents from displaying on the map.")]
    SubFilterClear = 225,
    CadBookOnStateBookOn = 226,
    CadSignOutChangeStatus = 227,
    CadAddressStatusBarNavigate = 228,
    CadUnitNavigateIncident = 229,
    CadReportNumberCopy = 230,
    CadReportNumberGoTo = 231,
    OpenIncident = 232,
    OpenPreviousIncident = 233,
    EditForm = 234,
    SubmitStateLinkAuthentication = 235,
    GoToResetPin = 236,
    SubmitCurrentPin = 237,
    WorkflowSubmit = 238,
    WorkflowOptionalOnlineCancel = 239,
    WorkflowOptionalOnlineContinue = 240,
    WorkflowOptionalOnlineComplete = 241,
    WorkflowRecall = 242,
    CameraRecordingTagging = 243,
    CameraToggleRecording = 244,
    CameraConnect = 245,
    ShowCameraRecordingPlayback = 246,
    NavigateWorkspaceItem = 247,
    SkipIncidentCopy = 248,
    OpenAssociatedRecord = 249,
    RetryLoad = 250,
    OpenBolo = 251,
    NavigateBoloMediaPreview = 252,
    NavigatePremiseHazardMediaViewer = 253,
    CadUnitCopyPhoneNumber = 254,
    CopyError = 255,
    /// <summary>
    /// Highest value in use. A member appended without an explicit value would become 257; giving
    /// it an explicit number keeps it consistent with the rest of the enum.
    /// </summary>
    SetDescription = 256,
}
