#pragma warning disable 1591
namespace Pelravel.Responder.Infrastructure.Util.Icons;

/// <summary>Compile-time constants for icon glyph names.</summary>
public static class IconNames
{
    /// <summary>
    /// Two rules hold for every member from here to the end of the class. First, the string value
    /// equals the identifier character for character, capitals included. Second, members are listed
    /// alphabetically by name with case ignored. A new name therefore goes where it sorts, and its
    /// value repeats the identifier exactly. With both rules kept, a reader can find any name by
    /// scanning and check its value at a glance.
    /// </summary>
    public const string Icon2D = "Icon2D";
    /// <summary>
    /// Icon2D and Icon3D come before IconAbandonedPsap because, after the shared "Icon", the digits
    /// '2' and '3' sort ahead of any letter.
    /// </summary>
    public const string Icon3D = "Icon3D";
    public const string IconAbandonedPsap = "IconAbandonedPsap";
    public const string IconActivitylog = "IconActivitylog";
    public const string IconActualsize = "IconActualsize";
    /// <summary>
    /// Each member is const, so its value is a compile-time constant. It can appear in switch case
    /// labels, attribute arguments and other constant expressions, and the literal is embedded
    /// wherever it is referenced. A project in another assembly that uses these names keeps the old
    /// text after a value here changes, until that project is rebuilt.
    /// </summary>
    public const string IconAdd = "IconAdd";
    /// <summary>
    /// AddRemove, AddTask and AddToQueue follow Add because a name sorts before every longer name
    /// that begins with it. This prefix rule keeps each base glyph directly ahead of its suffixed
    /// variants throughout the list.
    /// </summary>
    public const string IconAddRemove = "IconAddRemove";
    public const string IconAddTask = "IconAddTask";
    public const string IconAddToQueue = "IconAddToQueue";
    public const string IconAgencyBadgeBlank = "IconAgencyBadgeBlank";
    public const string IconAgencyBuilding = "IconAgencyBuilding";
    /// <summary>
    /// The Ai names sit after AgencyBuilding and before AlertInline. After the shared "IconA", 'g'
    /// sorts before 'i', and 'i' sorts before 'l'.
    /// </summary>
    public const string IconAiChat = "IconAiChat";
    public const string IconAiCopy = "IconAiCopy";
    public const string IconAiCopyBack = "IconAiCopyBack";
    public const string IconAiFolder = "IconAiFolder";
    public const string IconAiHome = "IconAiHome";
    public const string IconAiSearch = "IconAiSearch";
    public const string IconAlertInline = "IconAlertInline";
    public const string IconAll = "IconAll";
    public const string IconAlphanumericInput = "IconAlphanumericInput";
    /// <summary>
    /// AppearanceSearch comes before AppService because the list ignores case: after "App", 'e'
    /// sorts before 's'. A case-sensitive ordinal sort would reverse the two, since the capital 'S'
    /// sorts ahead of every lower-case letter.
    /// </summary>
    public const string IconAppearanceSearch = "IconAppearanceSearch";
    public const string IconAppService = "IconAppService";
    public const string IconAppServiceCancel = "IconAppServiceCancel";
    public const string IconAppServicePending = "IconAppServicePending";
    public const string IconArchive = "IconArchive";
    /// <summary>
    /// The four directions Down, Left, Right and Up appear alphabetically, not clockwise. ArrowSort
    /// and ArrowSortUp fall between ArrowRight and ArrowUp because 'S' sorts after 'R' and before
    /// 'U'.
    /// </summary>
    public const string IconArrowDown = "IconArrowDown";
    public const string IconArrowLeft = "IconArrowLeft";
    public const string IconArrowRight = "IconArrowRight";
    public const string IconArrowSort = "IconArrowSort";
    public const string IconArrowSortUp = "IconArrowSortUp";
    public const string IconArrowUp = "IconArrowUp";
    public const string IconAssist = "IconAssist";
    public const string IconAssociation = "IconAssociation";
    public const string IconAsterisk = "IconAsterisk";
    public const string IconAsteriskStandard = "IconAsteriskStandard";
    public const string IconAttachFile = "IconAttachFile";
    public const string IconAttachment = "IconAttachment";
    public const string IconAttachmentLocation = "IconAttachmentLocation";
    public const string IconAttachmentPicture = "IconAttachmentPicture";
    public const string IconAttachmentVideo = "IconAttachmentVideo";
    public const string IconAttachmentVoicenote = "IconAttachmentVoicenote";
    /// <summary>
    /// Bluetooth and Deafen use a bare base name for one state and add "Off" for the other, with no
    /// "On" form. The speaker names further down carry both SpeakerOn and SpeakerOff. Appending
    /// "On" to a base name therefore does not always give a defined constant: "IconAudioBluetooth"
    /// + "On" matches no member here.
    /// </summary>
    public const string IconAudioBluetooth = "IconAudioBluetooth";
    public const string IconAudioBluetoothOff = "IconAudioBluetoothOff";
    public const string IconAudioControl = "IconAudioControl";
    public const string IconAudioDeafen = "IconAudioDeafen";
    public const string IconAudioDeafenOff = "IconAudioDeafenOff";
    public const string IconAudioDropdown = "IconAudioDropdown";
    /// <summary>
    /// The acronym keeps its capitals in both the identifier and the value, so an ordinal
    /// comparison matches only "IconAudioHAC". With case ignored it sorts before Handset, because
    /// after "ha" the 'c' comes before 'n'.
    /// </summary>
    public const string IconAudioHAC = "IconAudioHAC";
    public const string IconAudioHandset = "IconAudioHandset";
    public const string IconAudioHandsetSpeaker = "IconAudioHandsetSpeaker";
    public const string IconAudioHeadset = "IconAudioHeadset";
    public const string IconAudioRedaction = "IconAudioRedaction";
    public const string IconAudioSettings = "IconAudioSettings";
    public const string IconAudioSmartphone = "IconAudioSmartphone";
    public const string IconAudioSpeaker = "IconAudioSpeaker";
    /// <summary>
    /// Digits are ordered character by character, not by numeric value. Comparing "10Mute" with
    /// "1Mute", the second characters are '0' and 'M', and '0' sorts first. That gives 10, 1, 5
    /// instead of 1, 5, 10, and the Back and Forward step names below follow the same rule.
    /// </summary>
    public const string IconAudioSpeaker10Mute = "IconAudioSpeaker10Mute";
    public const string IconAudioSpeaker1Mute = "IconAudioSpeaker1Mute";
    public const string IconAudioSpeaker5Mute = "IconAudioSpeaker5Mute";
    public const string IconAudioSpeakerHighOff = "IconAudioSpeakerHighOff";
    public const string IconAudioSpeakerLow = "IconAudioSpeakerLow";
    public const string IconAudioSpeakerMid = "IconAudioSpeakerMid";
    public const string IconAudioSpeakerMute = "IconAudioSpeakerMute";
    public const string IconAudioSpeakerNull = "IconAudioSpeakerNull";
    public const string IconAudioSpeakerOff = "IconAudioSpeakerOff";
    public const string IconAudioSpeakerOn = "IconAudioSpeakerOn";
    /// <summary>
    /// This toggle marks its second state with "Disabled", where other names use "Off", "Inactive"
    /// or "Unavailable". Each name must be taken as written; no suffix is shared across all
    /// toggles.
    /// </summary>
    public const string IconAutoswitchnetwork = "IconAutoswitchnetwork";
    public const string IconAutoswitchnetworkDisabled = "IconAutoswitchnetworkDisabled";
    public const string IconAuxCable = "IconAuxCable";
    public const string IconAvatar = "IconAvatar";
    /// <summary>
    /// AVLAvailable sorts after Avatar because, with case ignored, "ava" precedes "avl". Its value
    /// keeps the capital letters exactly, so an ordinal lookup of "IconAvlAvailable" would match
    /// nothing.
    /// </summary>
    public const string IconAVLAvailable = "IconAVLAvailable";
    public const string IconAVLUnavailable = "IconAVLUnavailable";
    public const string IconBack = "IconBack";
    /// <summary>
    /// The step values appear as 10, 30, 5 because '1' &lt; '3' &lt; '5' as characters. The
    /// unsuffixed IconBack comes first under the prefix rule, and Backspace follows because 's'
    /// sorts after '5'.
    /// </summary>
    public const string IconBack10 = "IconBack10";
    public const string IconBack30 = "IconBack30";
    public const string IconBack5 = "IconBack5";
    public const string IconBackspace = "IconBackspace";
    public const string IconBadgeNew = "IconBadgeNew";
    public const string IconBaseIntercom = "IconBaseIntercom";
    public const string IconBaseMainA = "IconBaseMainA";
    public const string IconBaseMainA1 = "IconBaseMainA1";
    public const string IconBaseMainS = "IconBaseMainS";
    public const string IconBaseMainS1 = "IconBaseMainS1";
    public const string IconBasicComponent = "IconBasicComponent";
    /// <summary>
    /// Five numbered levels, 0 through 4, plus a separate BatteryLow. Concatenating "IconBattery"
    /// with 3 gives "IconBattery3", equal to that member. A value of 5 or more, or a negative one,
    /// yields text that matches no constant in this class.
    /// </summary>
    public const string IconBattery0 = "IconBattery0";
    public const string IconBattery1 = "IconBattery1";
    public const string IconBattery2 = "IconBattery2";
    public const string IconBattery3 = "IconBattery3";
    public const string IconBattery4 = "IconBattery4";
    public const string IconBatteryLow = "IconBatteryLow";
    public const string IconBicycle = "IconBicycle";
    public const string IconBlockQuote = "IconBlockQuote";
    public const string IconBoat = "IconBoat";
    public const string IconBodyWornRedaction = "IconBodyWornRedaction";
    public const string IconBold = "IconBold";
    public const string IconBooking = "IconBooking";
    public const string IconBookmark = "IconBookmark";
    public const string IconBookmarkAddMark = "IconBookmarkAddMark";
    public const string IconBookmarkNext = "IconBookmarkNext";
    public const string IconBookmarkPrevious = "IconBookmarkPrevious";
    public const string IconBookmarkRemoveMark = "IconBookmarkRemoveMark";
    public const string IconBrakeAlert = "IconBrakeAlert";
    public const string IconBrightness = "IconBrightness";
    public const string IconBulletList = "IconBulletList";
    public const string IconBus = "IconBus";
    public const string IconCalendar = "IconCalendar";
    /// <summary>
    /// Call states are expressed only by suffix after the shared "Call" prefix, so they form one
    /// contiguous run. The released forms differ: CallRttReleased ends in "Released" but
    /// CallRttTtyRelease ends in "Release". Each must be written as it stands.
    /// </summary>
    public const string IconCall = "IconCall";
    public const string IconCallEnd = "IconCallEnd";
    public const string IconCallError = "IconCallError";
    public const string IconCallHighpriority = "IconCallHighpriority";
    public const string IconCallHold = "IconCallHold";
    public const string IconCallIncoming = "IconCallIncoming";
    public const string IconCallIncomingPhone = "IconCallIncomingPhone";
    public const string IconCallOutgoing = "IconCallOutgoing";
    public const string IconCallOutgoingPhone = "IconCallOutgoingPhone";
    public const string IconCallPending = "IconCallPending";
    public const string IconCallReleased = "IconCallReleased";
    public const string IconCallRinging = "IconCallRinging";
    public const string IconCallRtt = "IconCallRtt";
    public const string IconCallRttReleased = "IconCallRttReleased";
    public const string IconCallRttTty = "IconCallRttTty";
    public const string IconCallRttTtyRelease = "IconCallRttTtyRelease";
    public const string IconCallSecure = "IconCallSecure";
    public const string IconCallTransfer = "IconCallTransfer";
    /// <summary>
    /// These camera names share suffixes such as 3Head, 4Head, Bullet, Dome, Fisheye, Mount and Ptz
    /// with the UtilSiteCamera names further down. The two sets are separate constants with
    /// separate values, so choosing one never selects its counterpart.
    /// </summary>
    public const string IconCamera = "IconCamera";
    public const string IconCamera3Head = "IconCamera3Head";
    public const string IconCamera4Head = "IconCamera4Head";
    public const string IconCameraBarcode = "IconCameraBarcode";
    public const string IconCameraBodyworn = "IconCameraBodyworn";
    public const string IconCameraBullet = "IconCameraBullet";
    public const string IconCameraDome = "IconCameraDome";
    public const string IconCameraFisheye = "IconCameraFisheye";
    /// <summary>
    /// The capitals of "LPR" are kept in both the identifier and the value. With case ignored,
    /// CameraLPR and CameraLPRStream sort after CameraFisheye and before CameraMobile, because 'l'
    /// falls between 'f' and 'm'.
    /// </summary>
    public const string IconCameraLPR = "IconCameraLPR";
    public const string IconCameraLPRStream = "IconCameraLPRStream";
    public const string IconCameraMobile = "IconCameraMobile";
    public const string IconCameraMobileError = "IconCameraMobileError";
    public const string IconCameraMobilePlay = "IconCameraMobilePlay";
    public const string IconCameraMount = "IconCameraMount";
    public const string IconCameraMountPlay = "IconCameraMountPlay";
    public const string IconCameraNa = "IconCameraNa";
    public const string IconCameraPtz = "IconCameraPtz";
    public const string IconCameraPtzError = "IconCameraPtzError";
    public const string IconCameraPtzPlay = "IconCameraPtzPlay";
    public const string IconCameraQr = "IconCameraQr";
    public const string IconCameraReverse = "IconCameraReverse";
    public const string IconCameraStream = "IconCameraStream";
    public const string IconCameraVehicle = "IconCameraVehicle";
    /// <summary>
    /// CaptureAddMark matches the "AddMark" suffix used by BookmarkAddMark above. It sorts under
    /// its own first word, Capture, so the two are not adjacent.
    /// </summary>
    public const string IconCaptureAddMark = "IconCaptureAddMark";
    public const string IconCar = "IconCar";
    public const string IconCards = "IconCards";
    public const string IconCardsAll = "IconCardsAll";
    public const string IconCargotruck = "IconCargotruck";
    public const string IconCenterLocation = "IconCenterLocation";
    public const string IconCentralisedLogging = "IconCentralisedLogging";
    public const string IconChain = "IconChain";
    public const string IconChainOff = "IconChainOff";
    public const string IconChannelKnob = "IconChannelKnob";
    public const string IconChannelKnobLock = "IconChannelKnobLock";
    public const string IconChannelMarker = "IconChannelMarker";
    public const string IconChannelMarkerOff = "IconChannelMarkerOff";
    /// <summary>
    /// A three-state checkbox can be drawn from Checked, Half and Unchecked. CheckboxComponent is a
    /// fourth, separate name in the same run, and IconCheck above is unrelated to this group.
    /// </summary>
    public const string IconCheck = "IconCheck";
    public const string IconCheckboxChecked = "IconCheckboxChecked";
    public const string IconCheckboxComponent = "IconCheckboxComponent";
    public const string IconCheckboxHalf = "IconCheckboxHalf";
    public const string IconCheckboxUnchecked = "IconCheckboxUnchecked";
    /// <summary>
    /// The chevron directions match the arrow set: Down, Left, Right, Up, again in alphabetical
    /// order.
    /// </summary>
    public const string IconChevronDown = "IconChevronDown";
    public const string IconChevronLeft = "IconChevronLeft";
    public const string IconChevronRight = "IconChevronRight";
    public const string IconChevronUp = "IconChevronUp";
    /// <summary>
    /// Circle has Dark and Light variants as separate constants. The ContactPicture names below use
    /// the same Dark/Light suffix pair, but no shared rule maps one variant to the other.
    /// </summary>
    public const string IconCircle = "IconCircle";
    public const string IconCircleDark = "IconCircleDark";
    public const string IconCircleLight = "IconCircleLight";
    public const string IconCitation = "IconCitation";
    public const string IconCivil = "IconCivil";
    public const string IconClearFormatting = "IconClearFormatting";
    public const string IconClipRedaction = "IconClipRedaction";
    public const string IconClock = "IconClock";
    /// <summary>
    /// The Cloud names are six distinct status names with no base "IconCloud". A caller must pick
    /// one of Check, Error, Paused, Sync, Upload or Waiting.
    /// </summary>
    public const string IconCloudCheck = "IconCloudCheck";
    public const string IconCloudError = "IconCloudError";
    public const string IconCloudPaused = "IconCloudPaused";
    public const string IconCloudSync = "IconCloudSync";
    public const string IconCloudUpload = "IconCloudUpload";
    public const string IconCloudWaiting = "IconCloudWaiting";
    public const string IconCobaltLight = "IconCobaltLight";
    public const string IconCobaltLogo = "IconCobaltLogo";
    public const string IconCobaltLogoHollow = "IconCobaltLogoHollow";
    /// <summary>
    /// Collapse and CollapseLeft are listed here under their first word. Related names such as
    /// ExpandDown, ExpandRight, PanelExpand, ViewCollapse and ViewExpand sort under theirs, so they
    /// appear in other parts of the list.
    /// </summary>
    public const string IconCollapse = "IconCollapse";
    public const string IconCollapseLeft = "IconCollapseLeft";
    public const string IconColor = "IconColor";
    public const string IconColumns = "IconColumns";
    public const string IconCommandcentralApp = "IconCommandcentralApp";
    public const string IconCommandLine = "IconCommandLine";
    public const string IconComments = "IconComments";
    public const string IconCommentsUnread = "IconCommentsUnread";
    public const string IconComponent = "IconComponent";
    public const string IconConnections = "IconConnections";
    /// <summary>
    /// The ContactPicture run holds eight variants with no unsuffixed base name. Broadcast through
    /// Radio sort alphabetically, which puts Dark and Light between other category names.
    /// </summary>
    public const string IconContactPictureBroadcast = "IconContactPictureBroadcast";
    public const string IconContactPictureDark = "IconContactPictureDark";
    public const string IconContactPictureEnterprise = "IconContactPictureEnterprise";
    public const string IconContactPictureGroup = "IconContactPictureGroup";
    public const string IconContactPictureIncident = "IconContactPictureIncident";
    public const string IconContactPictureLight = "IconContactPictureLight";
    public const string IconContactPictureOrg = "IconContactPictureOrg";
    public const string IconContactPictureRadio = "IconContactPictureRadio";
    /// <summary>
    /// ContactsGroupAdd and ContactsGroupsAdd differ by a single 's' and are both defined, as are
    /// ContactsGroups and ContactsGroupsAvatar. The exact text decides which one is meant.
    /// </summary>
    public const string IconContacts = "IconContacts";
    public const string IconContactsAvailable = "IconContactsAvailable";
    public const string IconContactsBusy = "IconContactsBusy";
    public const string IconContactsGroupAdd = "IconContactsGroupAdd";
    public const string IconContactsGroups = "IconContactsGroups";
    public const string IconContactsGroupsAdd = "IconContactsGroupsAdd";
    public const string IconContactsGroupsAvatar = "IconContactsGroupsAvatar";
    public const string IconContactsPeople = "IconContactsPeople";
    public const string IconContactsPeopleAdd = "IconContactsPeopleAdd";
    public const string IconContactsSecurity = "IconContactsSecurity";
    public const string IconContactsSettings = "IconContactsSettings";
    /// <summary>
    /// The Converged prefix has only three suffixed forms: Active, Change and Error.
    /// </summary>
    public const string IconConvergedActive = "IconConvergedActive";
    public const string IconConvergedChange = "IconConvergedChange";
    public const string IconConvergedError = "IconConvergedError";
    public const string IconConversation = "IconConversation";
    public const string IconConversationNew = "IconConversationNew";
    public const string IconCoordinates = "IconCoordinates";
    public const string IconCopy = "IconCopy";
    public const string IconCopyFolder = "IconCopyFolder";
    public const string IconCredential = "IconCredential";
    public const string IconCuffs = "IconCuffs";
    public const string IconCursor = "IconCursor";
    /// <summary>
    /// DatabaseNew precedes DataGraph because case is ignored, and "datab" comes before "datag". An
    /// ordinal sort compares 'b' with the capital 'G' and puts DataGraph first, since capitals sort
    /// before lower-case letters.
    /// </summary>
    public const string IconDashboard = "IconDashboard";
    public const string IconDatabaseNew = "IconDatabaseNew";
    public const string IconDataGraph = "IconDataGraph";
    public const string IconDataReport = "IconDataReport";
    public const string IconDataTable = "IconDataTable";
    public const string IconDateTime = "IconDateTime";
    public const string IconDes = "IconDes";
    public const string IconDetectionFace = "IconDetectionFace";
    public const string IconDev = "IconDev";
    public const string IconDeviceBodyworn = "IconDeviceBodyworn";
    public const string IconDeviceRadionext = "IconDeviceRadionext";
    public const string IconDevops = "IconDevops";
    /// <summary>
    /// Dialpad sorts after Devops because 'i' follows 'e' at the second letter after "IconD". The
    /// same comparison places Diskdrive and Dispatch directly after it.
    /// </summary>
    public const string IconDialpad = "IconDialpad";
    public const string IconDiskdrive = "IconDiskdrive";
    public const string IconDispatch = "IconDispatch";
    public const string IconDispatchAvatar = "IconDispatchAvatar";
    public const string IconDoorClosed = "IconDoorClosed";
    public const string IconDoorOpen = "IconDoorOpen";
    public const string IconDormant = "IconDormant";
    /// <summary>
    /// Download has a plain form and three status forms: Error, Unavailable and Warning.
    /// FileDownload further up is a different constant.
    /// </summary>
    public const string IconDownload = "IconDownload";
    public const string IconDownloadError = "IconDownloadError";
    public const string IconDownloadUnavailable = "IconDownloadUnavailable";
    public const string IconDownloadWarning = "IconDownloadWarning";
    /// <summary>
    /// In Dpad2 and Dpad4 the digit belongs to the name; these are two independent constants, not a
    /// range.
    /// </summary>
    public const string IconDpad2 = "IconDpad2";
    public const string IconDpad4 = "IconDpad4";
    public const string IconDraw = "IconDraw";
    public const string IconDrawTool = "IconDrawTool";
    public const string IconDropArrow = "IconDropArrow";
    public const string IconDtmf = "IconDtmf";
    public const string IconEagleview = "IconEagleview";
    public const string IconEagleviewLogo = "IconEagleviewLogo";
    public const string IconEdit = "IconEdit";
    public const string IconEditCanvas = "IconEditCanvas";
    public const string IconEmail = "IconEmail";
    /// <summary>
    /// The Emergency names share one prefix, so all eight forms sit together. The two EndTones
    /// forms use Active and Inactive, not On and Off.
    /// </summary>
    public const string IconEmergency = "IconEmergency";
    public const string IconEmergencyAcked = "IconEmergencyAcked";
    public const string IconEmergencyActive = "IconEmergencyActive";
    public const string IconEmergencyCancel = "IconEmergencyCancel";
    public const string IconEmergencyEndTonesActive = "IconEmergencyEndTonesActive";
    public const string IconEmergencyEndTonesInactive = "IconEmergencyEndTonesInactive";
    public const string IconEmergencyMessage = "IconEmergencyMessage";
    public const string IconEmergencyRemote = "IconEmergencyRemote";
    public const string IconEmoji = "IconEmoji";
    public const string IconEmsignia = "IconEmsignia";
    public const string IconEmsigniaDark = "IconEmsigniaDark";
    public const string IconEmsigniaLight = "IconEmsigniaLight";
    public const string IconEncryptAnalog = "IconEncryptAnalog";
    public const string IconEncryptKeyfail = "IconEncryptKeyfail";
    public const string IconEntityNumberInput = "IconEntityNumberInput";
    public const string IconErase = "IconErase";
    public const string IconEraser = "IconEraser";
    /// <summary>
    /// Error has Low and Secondary forms. SystemStatusErrorSecondary further down uses the same
    /// "Secondary" ending under another prefix.
    /// </summary>
    public const string IconError = "IconError";
    public const string IconErrorLow = "IconErrorLow";
    public const string IconErrorSecondary = "IconErrorSecondary";
    public const string IconEvent = "IconEvent";
    public const string IconEvidence = "IconEvidence";
    public const string IconEvidenceDigital = "IconEvidenceDigital";
    public const string IconExclamationMark = "IconExclamationMark";
    public const string IconExclusionPatrol = "IconExclusionPatrol";
    public const string IconExclusionPatrolOff = "IconExclusionPatrolOff";
    public const string IconExpandDown = "IconExpandDown";
    public const string IconExpandRight = "IconExpandRight";
    public const string IconExport = "IconExport";
    /// <summary>
    /// Fallback is an ordinary constant like every other. Nothing in this class substitutes it for
    /// a name that is not defined.
    /// </summary>
    public const string IconFallback = "IconFallback";
    public const string IconFaq = "IconFaq";
    /// <summary>
    /// Off sorts before On because after "O" the 'f' precedes 'n'. The same order holds for
    /// FlagOff/FlagOn, LightOff/LightOn, MuteOff/MuteOn and VisibilityOff/VisibilityOn.
    /// </summary>
    public const string IconFavoriteOff = "IconFavoriteOff";
    public const string IconFavoriteOn = "IconFavoriteOn";
    public const string IconFeedback = "IconFeedback";
    public const string IconFile = "IconFile";
    public const string IconFileAi = "IconFileAi";
    public const string IconFileCabinet = "IconFileCabinet";
    public const string IconFileCheck = "IconFileCheck";
    public const string IconFileDownload = "IconFileDownload";
    public const string IconFileEmpty = "IconFileEmpty";
    /// <summary>
    /// "Filetype" uses a lower-case 't', so "IconFileTypePdf" would fail an ordinal match against
    /// "IconFiletypePdf". With case ignored, the Filetype run sorts between FileEmpty and
    /// FileUpload because 't' falls between 'e' and 'u'.
    /// </summary>
    public const string IconFiletypeAudio = "IconFiletypeAudio";
    public const string IconFiletypeList = "IconFiletypeList";
    public const string IconFiletypeListAdd = "IconFiletypeListAdd";
    public const string IconFiletypeListError = "IconFiletypeListError";
    public const string IconFiletypePdf = "IconFiletypePdf";
    public const string IconFiletypeScv = "IconFiletypeScv";
    public const string IconFiletypeUnknown = "IconFiletypeUnknown";
    public const string IconFiletypeWaveform = "IconFiletypeWaveform";
    public const string IconFiletypeWord = "IconFiletypeWord";
    public const string IconFiletypeZip = "IconFiletypeZip";
    public const string IconFileUpload = "IconFileUpload";
    public const string IconFillWidth = "IconFillWidth";
    /// <summary>
    /// The "Sm" ending sits in different places: FilterClearSm and FilterSm end with it, but
    /// FilterSmOff places "Off" after it. SendSm further down uses the same ending.
    /// </summary>
    public const string IconFilterClearSm = "IconFilterClearSm";
    public const string IconFilterSm = "IconFilterSm";
    public const string IconFilterSmOff = "IconFilterSmOff";
    public const string IconFirmwareAssign = "IconFirmwareAssign";
    public const string IconFirsttwo = "IconFirsttwo";
    public const string IconFlagOff = "IconFlagOff";
    public const string IconFlagOn = "IconFlagOn";
    /// <summary>
    /// Flash and Flashlight both have an off-type variant, written differently: FlashOff, but
    /// FlashlightOn alongside the bare Flashlight. FlashOff comes last of the four because 'O'
    /// sorts after 'l' once case is ignored.
    /// </summary>
    public const string IconFlash = "IconFlash";
    public const string IconFlashlight = "IconFlashlight";
    public const string IconFlashlightOn = "IconFlashlightOn";
    public const string IconFlashOff = "IconFlashOff";
    public const string IconFloorplan = "IconFloorplan";
    public const string IconFolder = "IconFolder";
    public const string IconFolderAdd = "IconFolderAdd";
    public const string IconFolderFavorites = "IconFolderFavorites";
    public const string IconFolderLink = "IconFolderLink";
    public const string IconFolderUpload = "IconFolderUpload";
    public const string IconFormatting = "IconFormatting";
    public const string IconFormattingTextHighlight = "IconFormattingTextHighlight";
    /// <summary>
    /// These names suggest a three-level hierarchy, but they are sorted alphabetically, not by
    /// level: Child, Grandchild, Parent, then the unrelated Rule.
    /// </summary>
    public const string IconFormChild = "IconFormChild";
    public const string IconFormGrandchild = "IconFormGrandchild";
    public const string IconFormParent = "IconFormParent";
    public const string IconFormRule = "IconFormRule";
    /// <summary>
    /// Forward steps mirror the Back set: 10, 30, 5 by character order, with the bare IconForward
    /// first.
    /// </summary>
    public const string IconForward = "IconForward";
    public const string IconForward10 = "IconForward10";
    public const string IconForward30 = "IconForward30";
    public const string IconForward5 = "IconForward5";
    public const string IconFreetextChips = "IconFreetextChips";
    public const string IconFrequency = "IconFrequency";
    public const string IconFullscreen = "IconFullscreen";
    public const string IconFullVideo = "IconFullVideo";
    public const string IconGallery = "IconGallery";
    public const string IconGalleryGrid = "IconGalleryGrid";
    public const string IconGalleryList = "IconGalleryList";
    public const string IconGetStarted = "IconGetStarted";
    public const string IconGlyphBullet = "IconGlyphBullet";
    /// <summary>
    /// Gps has one extra state form, GpsBusy.
    /// </summary>
    public const string IconGps = "IconGps";
    public const string IconGpsBusy = "IconGpsBusy";
    public const string IconGroupsDataOnly = "IconGroupsDataOnly";
    public const string IconGroupsVoiceOnly = "IconGroupsVoiceOnly";
    public const string IconGuardian = "IconGuardian";
    public const string IconHash = "IconHash";
    public const string IconHazard = "IconHazard";
    public const string IconHazmat = "IconHazmat";
    public const string IconHeadphones = "IconHeadphones";
    public const string IconHealthMonitor = "IconHealthMonitor";
    public const string IconHelp = "IconHelp";
    public const string IconHighVolumeDataStatus = "IconHighVolumeDataStatus";
    /// <summary>
    /// History, Hit, Holster and Home follow the same case-ignoring order. After "IconH", 'i'
    /// precedes 'o', so History and Hit come before Holster and Home.
    /// </summary>
    public const string IconHistory = "IconHistory";
    public const string IconHit = "IconHit";
    public const string IconHolster = "IconHolster";
    public const string IconHome = "IconHome";
    public const string IconHomeRevert = "IconHomeRevert";
    public const string IconHowling = "IconHowling";
    public const string IconHowlingOff = "IconHowlingOff";
    public const string IconHyperlink = "IconHyperlink";
    public const string IconIce = "IconIce";
    public const string IconIcua = "IconIcua";
    public const string IconIcuaOff = "IconIcuaOff";
    public const string IconIdBadge = "IconIdBadge";
    public const string IconIdCard = "IconIdCard";
    public const string IconIdVisitorBadge = "IconIdVisitorBadge";
    public const string IconIgnition = "IconIgnition";
    public const string IconImageRedaction = "IconImageRedaction";
    /// <summary>
    /// The InApp incident names share the Ems, Fire and Police endings with UtilMapEms, UtilMapFire
    /// and UtilMapPolice below. They are distinct constants whose values differ.
    /// </summary>
    public const string IconInAppIncidentEms = "IconInAppIncidentEms";
    public const string IconInAppIncidentFire = "IconInAppIncidentFire";
    public const string IconInAppIncidentPolice = "IconInAppIncidentPolice";
    public const string IconInCarRedaction = "IconInCarRedaction";
    public const string IconIncident = "IconIncident";
    public const string IconIncidentAdd = "IconIncidentAdd";
    public const string IconIncidentAvatar = "IconIncidentAvatar";
    public const string IconIncomingPause = "IconIncomingPause";
    public const string IconIncomingPlay = "IconIncomingPlay";
    /// <summary>
    /// IndentDecrease comes before IndentIncrease because 'D' sorts before 'I'. No bare IconIndent
    /// exists.
    /// </summary>
    public const string IconIndentDecrease = "IconIndentDecrease";
    public const string IconIndentIncrease = "IconIndentIncrease";
    public const string IconIndicatorArrow = "IconIndicatorArrow";
    public const string IconIndicatorDash = "IconIndicatorDash";
    public const string IconInformation = "IconInformation";
    public const string IconInput = "IconInput";
    public const string IconIntercom = "IconIntercom";
    public const string IconInterview = "IconInterview";
    public const string IconItalic = "IconItalic";
    public const string IconKey = "IconKey";
    public const string IconKeyboard = "IconKeyboard";
    public const string IconKeyRekey = "IconKeyRekey";
    public const string IconKeyset = "IconKeyset";
    public const string IconKeyTransmit = "IconKeyTransmit";
    public const string IconKeyUnknown = "IconKeyUnknown";
    public const string IconLaptop = "IconLaptop";
    public const string IconLauncherCDM = "IconLauncherCDM";
    public const string IconLayers = "IconLayers";
    /// <summary>
    /// The three chart layouts sort as BarHorizontal, BarVertical, Donut. The settings entry
    /// follows because "s" sorts after "c".
    /// </summary>
    public const string IconLayoutChartBarHorizontal = "IconLayoutChartBarHorizontal";
    public const string IconLayoutChartBarVertical = "IconLayoutChartBarVertical";
    public const string IconLayoutChartDonut = "IconLayoutChartDonut";
    public const string IconLayoutSettings = "IconLayoutSettings";
    public const string IconLeaf = "IconLeaf";
    public const string IconLegend = "IconLegend";
    /// <summary>
    /// Light has three states: Off, On and Unknown. An "Unknown" ending also appears with
    /// KeyUnknown, PriorityUnknown, StatusUnknown and WildcardUnknown, each under its own prefix.
    /// </summary>
    public const string IconLightOff = "IconLightOff";
    public const string IconLightOn = "IconLightOn";
    public const string IconLightsSirens = "IconLightsSirens";
    public const string IconLightsSirensOn = "IconLightsSirensOn";
    public const string IconLightUnknown = "IconLightUnknown";
    /// <summary>
    /// Line caps come in End and Start forms for Arrow and Circle, plus a plain Line. In
    /// LinestyleDash2 and Dash4 the digits are part of the name and follow character order.
    /// </summary>
    public const string IconLinecapEndArrow = "IconLinecapEndArrow";
    public const string IconLinecapEndCircle = "IconLinecapEndCircle";
    public const string IconLinecapLine = "IconLinecapLine";
    public const string IconLinecapStartArrow = "IconLinecapStartArrow";
    public const string IconLinecapStartCircle = "IconLinecapStartCircle";
    public const string IconLinestyleDash2 = "IconLinestyleDash2";
    public const string IconLinestyleDash4 = "IconLinestyleDash4";
    public const string IconLinestyleLine = "IconLinestyleLine";
    public const string IconLinked = "IconLinked";
    public const string IconListArrowDown = "IconListArrowDown";
    public const string IconListArrowRight = "IconListArrowRight";
    public const string IconListGrip = "IconListGrip";
    public const string IconListview = "IconListview";
    /// <summary>
    /// LocationAdd, Clear, Me and Pin follow the bare Location under the prefix rule. MapMe and
    /// Mylocation, which sort elsewhere, are separate names.
    /// </summary>
    public const string IconLocation = "IconLocation";
    public const string IconLocationAdd = "IconLocationAdd";
    public const string IconLocationClear = "IconLocationClear";
    public const string IconLocationMe = "IconLocationMe";
    public const string IconLocationPin = "IconLocationPin";
    /// <summary>
    /// Lock has solid and Hollow forms in Closed and Open states. Hollow sorts between LockClosed
    /// and LockOpen because 'h' falls between 'c' and 'o'.
    /// </summary>
    public const string IconLockClosed = "IconLockClosed";
    public const string IconLockHollowClosed = "IconLockHollowClosed";
    public const string IconLockHollowOpen = "IconLockHollowOpen";
    public const string IconLockOpen = "IconLockOpen";
    public const string IconMagnet = "IconMagnet";
    public const string IconMailRead = "IconMailRead";
    public const string IconMailUnread = "IconMailUnread";
    public const string IconMapMe = "IconMapMe";
    public const string IconMapMylocationDeselect = "IconMapMylocationDeselect";
    public const string IconMapNorth = "IconMapNorth";
    public const string IconMapping = "IconMapping";
    public const string IconMdl = "IconMdl";
    public const string IconMeasure = "IconMeasure";
    public const string IconMeasureArea = "IconMeasureArea";
    public const string IconMeasureDistance = "IconMeasureDistance";
    /// <summary>
    /// The Media controls sit in one run: step, frame and track navigation, then Pause, Play,
    /// Repeat and Stop. Pause, Play and Stop also exist without the Media prefix further down, as
    /// different values.
    /// </summary>
    public const string IconMediaBack = "IconMediaBack";
    public const string IconMediaForward = "IconMediaForward";
    public const string IconMediaFrameNext = "IconMediaFrameNext";
    public const string IconMediaFramePrevious = "IconMediaFramePrevious";
    public const string IconMediaMove = "IconMediaMove";
    public const string IconMediaNext = "IconMediaNext";
    public const string IconMediaPause = "IconMediaPause";
    public const string IconMediaPlay = "IconMediaPlay";
    public const string IconMediaPrevious = "IconMediaPrevious";
    public const string IconMediaRepeat = "IconMediaRepeat";
    public const string IconMediaStop = "IconMediaStop";
    public const string IconMemberlist = "IconMemberlist";
    /// <summary>
    /// Menu has Available, Close, Open and Unavailable forms. Available and Unavailable are listed
    /// apart because 'c' and 'o' sort between 'a' and 'u'.
    /// </summary>
    public const string IconMenu = "IconMenu";
    public const string IconMenuAvailable = "IconMenuAvailable";
    public const string IconMenuClose = "IconMenuClose";
    public const string IconMenuOpen = "IconMenuOpen";
    public const string IconMenuUnavailable = "IconMenuUnavailable";
    public const string IconMessageBroadcast = "IconMessageBroadcast";
    public const string IconMessageBroadcastAvatar = "IconMessageBroadcastAvatar";
    public const string IconMessageList = "IconMessageList";
    public const string IconMessagesError = "IconMessagesError";
    public const string IconMessagesSettings = "IconMessagesSettings";
    public const string IconMessagingFwd = "IconMessagingFwd";
    public const string IconMessagingList = "IconMessagingList";
    public const string IconMetadata = "IconMetadata";
    public const string IconMigration = "IconMigration";
    public const string IconMissed = "IconMissed";
    public const string IconModusOperandi = "IconModusOperandi";
    public const string IconMonitor = "IconMonitor";
    public const string IconMonitorError = "IconMonitorError";
    public const string IconMonitorPerson = "IconMonitorPerson";
    public const string IconMore = "IconMore";
    public const string IconMoreHorizontal = "IconMoreHorizontal";
    public const string IconMotorcycle = "IconMotorcycle";
    public const string IconMsel = "IconMsel";
    /// <summary>
    /// MuteOff and MuteOn are separate from AudioSpeakerMute and the other audio names. Changing
    /// one does not affect the others.
    /// </summary>
    public const string IconMuteOff = "IconMuteOff";
    public const string IconMuteOn = "IconMuteOn";
    public const string IconMylocation = "IconMylocation";
    public const string IconMylocationOff = "IconMylocationOff";
    /// <summary>
    /// Fifteen manoeuvre names under "Nav". Bear, Fork, Ramp, Sharp and Turn each have Left and
    /// Right forms, and Highwaymerge, Roundabout, Stop, Straight and Uturn stand alone. The
    /// direction word is lower case inside each name, as in "IconNavTurnleft".
    /// </summary>
    public const string IconNavBearleft = "IconNavBearleft";
    public const string IconNavBearright = "IconNavBearright";
    public const string IconNavForkleft = "IconNavForkleft";
    public const string IconNavForkright = "IconNavForkright";
    public const string IconNavHighwaymerge = "IconNavHighwaymerge";
    public const string IconNavRampleft = "IconNavRampleft";
    public const string IconNavRampright = "IconNavRampright";
    public const string IconNavRoundabout = "IconNavRoundabout";
    public const string IconNavSharpleft = "IconNavSharpleft";
    public const string IconNavSharpright = "IconNavSharpright";
    public const string IconNavStop = "IconNavStop";
    public const string IconNavStraight = "IconNavStraight";
    public const string IconNavTurnleft = "IconNavTurnleft";
    public const string IconNavTurnright = "IconNavTurnright";
    public const string IconNavUturn = "IconNavUturn";
    /// <summary>
    /// Network has a base name, Connect, Error, Off and Settings forms, and a
    /// SignalOff/SignalOn/SignalOnError triple. NetworkWifiOff sorts last because 'W' follows 'S'.
    /// </summary>
    public const string IconNetwork = "IconNetwork";
    public const string IconNetworkConnect = "IconNetworkConnect";
    public const string IconNetworkError = "IconNetworkError";
    public const string IconNetworkOff = "IconNetworkOff";
    public const string IconNetworkSettings = "IconNetworkSettings";
    public const string IconNetworkSignalOff = "IconNetworkSignalOff";
    public const string IconNetworkSignalOn = "IconNetworkSignalOn";
    public const string IconNetworkSignalOnError = "IconNetworkSignalOnError";
    public const string IconNetworkWifiOff = "IconNetworkWifiOff";
    public const string IconNfc = "IconNfc";
    public const string IconNoiseCancellation = "IconNoiseCancellation";
    public const string IconNote = "IconNote";
    public const string IconNotification = "IconNotification";
    public const string IconNotificationOff = "IconNotificationOff";
    public const string IconNotifyCallMissed = "IconNotifyCallMissed";
    public const string IconNotifyMessagesMultiple = "IconNotifyMessagesMultiple";
    public const string IconNotifyMobilevpn = "IconNotifyMobilevpn";
    public const string IconNumberList = "IconNumberList";
    public const string IconNumericInput = "IconNumericInput";
    public const string IconOpen = "IconOpen";
    public const string IconOutgoingPause = "IconOutgoingPause";
    public const string IconOutgoingPictureAdd = "IconOutgoingPictureAdd";
    public const string IconOutgoingPlay = "IconOutgoingPlay";
    public const string IconOverlayPause = "IconOverlayPause";
    public const string IconOverlayPlay = "IconOverlayPlay";
    public const string IconOverlayRemove = "IconOverlayRemove";
    /// <summary>
    /// The bare Paging comes first, then Abort, Alias, History and Send in alphabetical order.
    /// </summary>
    public const string IconPaginatedReport = "IconPaginatedReport";
    public const string IconPaging = "IconPaging";
    public const string IconPagingAbort = "IconPagingAbort";
    public const string IconPagingAlias = "IconPagingAlias";
    public const string IconPagingHistory = "IconPagingHistory";
    public const string IconPagingSend = "IconPagingSend";
    public const string IconPan = "IconPan";
    /// <summary>
    /// The Panel run holds seven glyphs whose endings all sort between Arrow and Sort.
    /// </summary>
    public const string IconPanelArrow = "IconPanelArrow";
    public const string IconPanelContract = "IconPanelContract";
    public const string IconPanelDropdown = "IconPanelDropdown";
    public const string IconPanelExpand = "IconPanelExpand";
    public const string IconPanelGrip = "IconPanelGrip";
    public const string IconPanelMinimize = "IconPanelMinimize";
    public const string IconPanelSort = "IconPanelSort";
    public const string IconParallelOps = "IconParallelOps";
    public const string IconPartition = "IconPartition";
    public const string IconPaste = "IconPaste";
    public const string IconPatchmonitor = "IconPatchmonitor";
    public const string IconPause = "IconPause";
    public const string IconPendingReport = "IconPendingReport";
    public const string IconPerson = "IconPerson";
    public const string IconPersondown = "IconPersondown";
    public const string IconPhysicalProperty = "IconPhysicalProperty";
    public const string IconPictureExpired = "IconPictureExpired";
    public const string IconPin = "IconPin";
    public const string IconPinned = "IconPinned";
    public const string IconPlate = "IconPlate";
    public const string IconPlatforms = "IconPlatforms";
    public const string IconPlay = "IconPlay";
    public const string IconPolygon = "IconPolygon";
    /// <summary>
    /// Eight positions are listed alphabetically, not around the edge: Bottom, BottomLeft,
    /// BottomRight, Left, Right, Top, TopLeft, TopRight. The bare Bottom and Top come before their
    /// corner forms under the prefix rule.
    /// </summary>
    public const string IconPositionBottom = "IconPositionBottom";
    public const string IconPositionBottomLeft = "IconPositionBottomLeft";
    public const string IconPositionBottomRight = "IconPositionBottomRight";
    public const string IconPositionLeft = "IconPositionLeft";
    public const string IconPositionRight = "IconPositionRight";
    public const string IconPositionTop = "IconPositionTop";
    public const string IconPositionTopLeft = "IconPositionTopLeft";
    public const string IconPositionTopRight = "IconPositionTopRight";
    public const string IconPremises = "IconPremises";
    public const string IconPrinter = "IconPrinter";
    /// <summary>
    /// Ten contiguous single-digit names. Concatenating "IconPriority" with 7 gives
    /// "IconPriority7", equal to that member. A value such as 10 gives "IconPriority10", which
    /// matches no constant. The non-numeric forms Diagnostic, High, HighOff, Nd, P1 and Unknown
    /// follow the digits because letters sort after digits.
    /// </summary>
    public const string IconPriority0 = "IconPriority0";
    public const string IconPriority1 = "IconPriority1";
    public const string IconPriority2 = "IconPriority2";
    public const string IconPriority3 = "IconPriority3";
    public const string IconPriority4 = "IconPriority4";
    public const string IconPriority5 = "IconPriority5";
    public const string IconPriority6 = "IconPriority6";
    public const string IconPriority7 = "IconPriority7";
    public const string IconPriority8 = "IconPriority8";
    public const string IconPriority9 = "IconPriority9";
    public const string IconPriorityDiagnostic = "IconPriorityDiagnostic";
    public const string IconPriorityHigh = "IconPriorityHigh";
    public const string IconPriorityHighOff = "IconPriorityHighOff";
    public const string IconPriorityNd = "IconPriorityNd";
    public const string IconPriorityP1 = "IconPriorityP1";
    public const string IconPriorityUnknown = "IconPriorityUnknown";
    /// <summary>
    /// Privacy has a base name, an Aes form and an Off form. PttSecure, RadioSecure and the other
    /// secure names are unrelated constants.
    /// </summary>
    public const string IconPrivacy = "IconPrivacy";
    public const string IconPrivacyAes = "IconPrivacyAes";
    public const string IconPrivacyOff = "IconPrivacyOff";
    public const string IconProgressDone = "IconProgressDone";
    public const string IconProgressInprogress = "IconProgressInprogress";
    public const string IconProgressTodo = "IconProgressTodo";
    public const string IconProperty = "IconProperty";
    /// <summary>
    /// Ptt is the largest prefix group, so all its forms sit in one run from here to PttWave.
    /// Within it the usual suffixes appear: Off, On, Error, Clear.
    /// </summary>
    public const string IconPtt = "IconPtt";
    public const string IconPttAlert = "IconPttAlert";
    public const string IconPttAudio = "IconPttAudio";
    public const string IconPttBroadcast = "IconPttBroadcast";
    public const string IconPttChannel = "IconPttChannel";
    public const string IconPttConversations = "IconPttConversations";
    public const string IconPttDirect = "IconPttDirect";
    public const string IconPttError = "IconPttError";
    public const string IconPttExport = "IconPttExport";
    public const string IconPttFavorite = "IconPttFavorite";
    public const string IconPttGateway = "IconPttGateway";
    public const string IconPttGatewaySwitch = "IconPttGatewaySwitch";
    public const string IconPttImport = "IconPttImport";
    public const string IconPttListen = "IconPttListen";
    /// <summary>
    /// Lowpower has all three forms: a bare name, an Off form and an On form. PowerLow and
    /// PowerLowOff below are different names.
    /// </summary>
    public const string IconPttLowpower = "IconPttLowpower";
    public const string IconPttLowpowerOff = "IconPttLowpowerOff";
    public const string IconPttLowpowerOn = "IconPttLowpowerOn";
    public const string IconPttMissed = "IconPttMissed";
    public const string IconPttNotification = "IconPttNotification";
    public const string IconPttPatchgroup = "IconPttPatchgroup";
    public const string IconPttPatchgroupClear = "IconPttPatchgroupClear";
    public const string IconPttPatchgroupCoded = "IconPttPatchgroupCoded";
    public const string IconPttPatchgroupMixed = "IconPttPatchgroupMixed";
    public const string IconPttPatchmonitor = "IconPttPatchmonitor";
    /// <summary>
    /// Alphabetical order gives PowerHigh, PowerLow, PowerLowOff, PowerMedhigh, PowerMedlow, not
    /// low to high. Code that needs a power scale must order these itself.
    /// </summary>
    public const string IconPttPowerHigh = "IconPttPowerHigh";
    public const string IconPttPowerLow = "IconPttPowerLow";
    public const string IconPttPowerLowOff = "IconPttPowerLowOff";
    public const string IconPttPowerMedhigh = "IconPttPowerMedhigh";
    public const string IconPttPowerMedlow = "IconPttPowerMedlow";
    public const string IconPttPrivate = "IconPttPrivate";
    public const string IconPttRadioSecure = "IconPttRadioSecure";
    public const string IconPttRepeater = "IconPttRepeater";
    public const string IconPttRepeaterUnknown = "IconPttRepeaterUnknown";
    public const string IconPttResourcecall = "IconPttResourcecall";
    public const string IconPttRsm = "IconPttRsm";
    public const string IconPttScan = "IconPttScan";
    public const string IconPttScanlist = "IconPttScanlist";
    public const string IconPttSecure = "IconPttSecure";
    public const string IconPttSecureOff = "IconPttSecureOff";
    public const string IconPttSync = "IconPttSync";
    public const string IconPttTalkgroup = "IconPttTalkgroup";
    public const string IconPttTalkgroupActivity = "IconPttTalkgroupActivity";
    /// <summary>
    /// PttVoiceampOff and PttVoiceampOn are separate from RsmVoiceampOff and RsmVoiceampOn below.
    /// Each prefix has its own pair.
    /// </summary>
    public const string IconPttVoiceampOff = "IconPttVoiceampOff";
    public const string IconPttVoiceampOn = "IconPttVoiceampOn";
    public const string IconPttVoiceSelectCall = "IconPttVoiceSelectCall";
    public const string IconPttWave = "IconPttWave";
    public const string IconPublicaddress = "IconPublicaddress";
    public const string IconPurgeRequest = "IconPurgeRequest";
    public const string IconQuickcallIi = "IconQuickcallIi";
    public const string IconQuickVkb = "IconQuickVkb";
    /// <summary>
    /// RadioBtn, RadioBtnCheck and RadioCheck are three distinct names. RadioBtnCheck sorts before
    /// RadioCheck because "btn" precedes "check".
    /// </summary>
    public const string IconRadioBtn = "IconRadioBtn";
    public const string IconRadioBtnCheck = "IconRadioBtnCheck";
    public const string IconRadioCheck = "IconRadioCheck";
    public const string IconRadioDgna = "IconRadioDgna";
    public const string IconRadioDisable = "IconRadioDisable";
    public const string IconRadioEnable = "IconRadioEnable";
    public const string IconRadioEncrypt = "IconRadioEncrypt";
    public const string IconRadioProfiles = "IconRadioProfiles";
    public const string IconRadioProgramming = "IconRadioProgramming";
    public const string IconRadioRoam = "IconRadioRoam";
    public const string IconRadioSecure = "IconRadioSecure";
    public const string IconRaisedHand = "IconRaisedHand";
    public const string IconReadReceipt = "IconReadReceipt";
    public const string IconRecord = "IconRecord";
    public const string IconRecordIncident = "IconRecordIncident";
    public const string IconRecordPerson = "IconRecordPerson";
    public const string IconRectangle = "IconRectangle";
    /// <summary>
    /// Only the names that begin with "Redaction" sit here. Names that end with it, such as
    /// AudioRedaction, ClipRedaction, ImageRedaction, TextRedaction and VideoRedaction, sort under
    /// their first word and are spread through the list.
    /// </summary>
    public const string IconRedactionAi = "IconRedactionAi";
    public const string IconRedactionFullFrame = "IconRedactionFullFrame";
    public const string IconRedactionManual = "IconRedactionManual";
    public const string IconRedactionProject = "IconRedactionProject";
    public const string IconRedactionSmart = "IconRedactionSmart";
    public const string IconRedo = "IconRedo";
    public const string IconRefresh = "IconRefresh";
    public const string IconRemove = "IconRemove";
    public const string IconRepair = "IconRepair";
    public const string IconRepeaterOff = "IconRepeaterOff";
    public const string IconReply = "IconReply";
    public const string IconResponseInhibit = "IconResponseInhibit";
    public const string IconRestore = "IconRestore";
    public const string IconRight = "IconRight";
    public const string IconRotate = "IconRotate";
    public const string IconRotateObject = "IconRotateObject";
    public const string IconRoute = "IconRoute";
    public const string IconRoutePlan = "IconRoutePlan";
    public const string IconRouter = "IconRouter";
    public const string IconRouterError = "IconRouterError";
    public const string IconRouterOff = "IconRouterOff";
    /// <summary>
    /// RsmVoiceampOff and RsmVoiceampOn pair with the PttVoiceamp names above but have different
    /// values.
    /// </summary>
    public const string IconRsmVoiceampOff = "IconRsmVoiceampOff";
    public const string IconRsmVoiceampOn = "IconRsmVoiceampOn";
    public const string IconSafety = "IconSafety";
    public const string IconSafetyOff = "IconSafetyOff";
    public const string IconSave = "IconSave";
    public const string IconScissors = "IconScissors";
    public const string IconScissorsCancel = "IconScissorsCancel";
    public const string IconScreenshot = "IconScreenshot";
    public const string IconSeal = "IconSeal";
    public const string IconSearch = "IconSearch";
    public const string IconSelect = "IconSelect";
    public const string IconSelectiveIntercom = "IconSelectiveIntercom";
    public const string IconSelectMultiselect = "IconSelectMultiselect";
    public const string IconSendSm = "IconSendSm";
    public const string IconSense = "IconSense";
    public const string IconSenseAdd = "IconSenseAdd";
    public const string IconSenseGroup = "IconSenseGroup";
    public const string IconSenseUser = "IconSenseUser";
    public const string IconSensorsOff = "IconSensorsOff";
    public const string IconSensorsOn = "IconSensorsOn";
    public const string IconServer = "IconServer";
    public const string IconServerNode = "IconServerNode";
    public const string IconServerSetting = "IconServerSetting";
    /// <summary>
    /// SettingsAdvanced and SettingsMenu follow the bare Settings under the prefix rule.
    /// SimpletouchSettingsMenu sorts under "Simpletouch", and LayoutSettings and VideoSettings sort
    /// under their own words.
    /// </summary>
    public const string IconSettings = "IconSettings";
    public const string IconSettingsAdvanced = "IconSettingsAdvanced";
    public const string IconSettingsMenu = "IconSettingsMenu";
    public const string IconShare = "IconShare";
    public const string IconSharedFrequency = "IconSharedFrequency";
    public const string IconShareInfo = "IconShareInfo";
    public const string IconShareManager = "IconShareManager";
    public const string IconShareWarning = "IconShareWarning";
    public const string IconSignaling = "IconSignaling";
    public const string IconSignIn = "IconSignIn";
    public const string IconSignOut = "IconSignOut";
    public const string IconSimpletouchSettingsMenu = "IconSimpletouchSettingsMenu";
    public const string IconSmartGeneration = "IconSmartGeneration";
    public const string IconSmartphone = "IconSmartphone";
    public const string IconSmartphoneError = "IconSmartphoneError";
    public const string IconSmartphoneLocation = "IconSmartphoneLocation";
    public const string IconSnapshotRedaction = "IconSnapshotRedaction";
    /// <summary>
    /// With case ignored, SortAZ comes before SortCustom because 'a' precedes 'c', and SortZA comes
    /// last. The capital letters in "AZ" and "ZA" are still part of the values.
    /// </summary>
    public const string IconSort = "IconSort";
    public const string IconSortAZ = "IconSortAZ";
    public const string IconSortCustom = "IconSortCustom";
    public const string IconSortZA = "IconSortZA";
    public const string IconSpeakers = "IconSpeakers";
    /// <summary>
    /// Seven Status names cover availability and presence. Related availability words also appear
    /// as ContactsAvailable, ContactsBusy, MenuAvailable and MenuUnavailable, which are different
    /// constants.
    /// </summary>
    public const string IconStatusAvailable = "IconStatusAvailable";
    public const string IconStatusDonotdisturb = "IconStatusDonotdisturb";
    public const string IconStatusEnroute = "IconStatusEnroute";
    public const string IconStatusOffline = "IconStatusOffline";
    public const string IconStatusPending = "IconStatusPending";
    public const string IconStatusUnavailable = "IconStatusUnavailable";
    public const string IconStatusUnknown = "IconStatusUnknown";
    public const string IconStdCamera = "IconStdCamera";
    public const string IconStop = "IconStop";
    public const string IconStreet = "IconStreet";
    public const string IconStreetIntersection = "IconStreetIntersection";
    public const string IconStrikethrough = "IconStrikethrough";
    public const string IconSubscription = "IconSubscription";
    public const string IconSubsection = "IconSubsection";
    public const string IconSubtract = "IconSubtract";
    public const string IconSwitchnetwork = "IconSwitchnetwork";
    /// <summary>
    /// SystemStatus has Error, ErrorSecondary and Warning forms. SystemPending sorts before them
    /// because 'p' precedes 's'.
    /// </summary>
    public const string IconSystemPending = "IconSystemPending";
    public const string IconSystemStatus = "IconSystemStatus";
    public const string IconSystemStatusError = "IconSystemStatusError";
    public const string IconSystemStatusErrorSecondary = "IconSystemStatusErrorSecondary";
    public const string IconSystemStatusWarning = "IconSystemStatusWarning";
    public const string IconTabsOverflow = "IconTabsOverflow";
    public const string IconTag = "IconTag";
    public const string IconTagAdd = "IconTagAdd";
    public const string IconTakeover = "IconTakeover";
    public const string IconTaser = "IconTaser";
    public const string IconTasks = "IconTasks";
    public const string IconTextAlignCenter = "IconTextAlignCenter";
    public const string IconTextAlignLeft = "IconTextAlignLeft";
    public const string IconTextAlignRight = "IconTextAlignRight";
    public const string IconTextArea = "IconTextArea";
    public const string IconTextFileRedaction = "IconTextFileRedaction";
    public const string IconTextJustified = "IconTextJustified";
    public const string IconTextLabel = "IconTextLabel";
    public const string IconTextLabelOn = "IconTextLabelOn";
    public const string IconTextRedaction = "IconTextRedaction";
    public const string IconThermometer = "IconThermometer";
    /// <summary>
    /// The three thickness sizes sort L, M, S alphabetically, not by size.
    /// </summary>
    public const string IconThicknessL = "IconThicknessL";
    public const string IconThicknessM = "IconThicknessM";
    public const string IconThicknessS = "IconThicknessS";
    public const string IconThumbDown = "IconThumbDown";
    public const string IconThumbUp = "IconThumbUp";
    public const string IconTileRemove = "IconTileRemove";
    /// <summary>
    /// Timeline has Acked, Cancel and Fill forms. EmergencyAcked above uses the same "Acked" ending
    /// under another prefix.
    /// </summary>
    public const string IconTimeline = "IconTimeline";
    public const string IconTimelineAcked = "IconTimelineAcked";
    public const string IconTimelineCancel = "IconTimelineCancel";
    public const string IconTimelineFill = "IconTimelineFill";
    /// <summary>
    /// The three toggle label forms sort as Emergency, Off, On. TextLabel and TextLabelOn further
    /// up are separate.
    /// </summary>
    public const string IconTogglelabelEmergency = "IconTogglelabelEmergency";
    public const string IconTogglelabelOff = "IconTogglelabelOff";
    public const string IconTogglelabelOn = "IconTogglelabelOn";
    public const string IconTones = "IconTones";
    public const string IconTonesOff = "IconTonesOff";
    public const string IconTonesTransmit = "IconTonesTransmit";
    public const string IconToolbar = "IconToolbar";
    public const string IconTop = "IconTop";
    /// <summary>
    /// Tower has a base name and Multisite, Off, Settings and Subsite forms, all in one run.
    /// </summary>
    public const string IconTower = "IconTower";
    public const string IconTowerMultisite = "IconTowerMultisite";
    public const string IconTowerOff = "IconTowerOff";
    public const string IconTowerSettings = "IconTowerSettings";
    public const string IconTowerSubsite = "IconTowerSubsite";
    public const string IconTranscription = "IconTranscription";
    public const string IconTransmit = "IconTransmit";
    public const string IconTrash = "IconTrash";
    public const string IconTrendingDown = "IconTrendingDown";
    public const string IconTrendingFlat = "IconTrendingFlat";
    public const string IconTrendingUp = "IconTrendingUp";
    /// <summary>
    /// Uav has a base name, Control, ControlSettings and Down. UtilUnitUav further down is a
    /// separate constant.
    /// </summary>
    public const string IconUav = "IconUav";
    public const string IconUavControl = "IconUavControl";
    public const string IconUavControlSettings = "IconUavControlSettings";
    public const string IconUavDown = "IconUavDown";
    public const string IconUnderline = "IconUnderline";
    public const string IconUndo = "IconUndo";
    public const string IconUnit = "IconUnit";
    public const string IconUp = "IconUp";
    public const string IconUpload = "IconUpload";
    public const string IconUserStatus = "IconUserStatus";
    /// <summary>
    /// The "Util" prefix keeps every UtilMap, UtilNumeral, UtilPeople, UtilSite and UtilUnit name
    /// in one block, from here to UtilUnitWalking. Single Util names such as UtilQuestion and
    /// UtilSuspect sit between the sub-blocks wherever they sort.
    /// </summary>
    public const string IconUtilAddressbook = "IconUtilAddressbook";
    public const string IconUtilAnkleMonitor = "IconUtilAnkleMonitor";
    public const string IconUtilExclamation = "IconUtilExclamation";
    public const string IconUtilGun = "IconUtilGun";
    public const string IconUtilHandcuffs = "IconUtilHandcuffs";
    public const string IconUtilInfo = "IconUtilInfo";
    public const string IconUtilKnife = "IconUtilKnife";
    public const string IconUtilLandingSite = "IconUtilLandingSite";
    public const string IconUtilLanguage = "IconUtilLanguage";
    /// <summary>
    /// UtilMap112 and UtilMap911 lead the UtilMap block because digits sort before letters, and '1'
    /// before '9'.
    /// </summary>
    public const string IconUtilMap112 = "IconUtilMap112";
    public const string IconUtilMap911 = "IconUtilMap911";
    public const string IconUtilMapAerosol = "IconUtilMapAerosol";
    public const string IconUtilMapAnchor = "IconUtilMapAnchor";
    public const string IconUtilMapAtomic = "IconUtilMapAtomic";
    public const string IconUtilMapBeaker = "IconUtilMapBeaker";
    public const string IconUtilMapBook = "IconUtilMapBook";
    public const string IconUtilMapBriefcase = "IconUtilMapBriefcase";
    public const string IconUtilMapBright = "IconUtilMapBright";
    public const string IconUtilMapCamera = "IconUtilMapCamera";
    public const string IconUtilMapCheckeredflag = "IconUtilMapCheckeredflag";
    public const string IconUtilMapCloud = "IconUtilMapCloud";
    public const string IconUtilMapCommand = "IconUtilMapCommand";
    public const string IconUtilMapCommandpost = "IconUtilMapCommandpost";
    public const string IconUtilMapCompressedgas = "IconUtilMapCompressedgas";
    public const string IconUtilMapCorrosive = "IconUtilMapCorrosive";
    public const string IconUtilMapCross = "IconUtilMapCross";
    public const string IconUtilMapCustoms = "IconUtilMapCustoms";
    public const string IconUtilMapDemolition = "IconUtilMapDemolition";
    public const string IconUtilMapDining = "IconUtilMapDining";
    public const string IconUtilMapDockClosed = "IconUtilMapDockClosed";
    public const string IconUtilMapDockOpen = "IconUtilMapDockOpen";
    public const string IconUtilMapDogwalk = "IconUtilMapDogwalk";
    public const string IconUtilMapEms = "IconUtilMapEms";
    public const string IconUtilMapExterminator = "IconUtilMapExterminator";
    public const string IconUtilMapExtinguisher = "IconUtilMapExtinguisher";
    public const string IconUtilMapEye = "IconUtilMapEye";
    public const string IconUtilMapFile = "IconUtilMapFile";
    public const string IconUtilMapFingerprint = "IconUtilMapFingerprint";
    public const string IconUtilMapFire = "IconUtilMapFire";
    public const string IconUtilMapFootprints = "IconUtilMapFootprints";
    public const string IconUtilMapGavel = "IconUtilMapGavel";
    public const string IconUtilMapGroup = "IconUtilMapGroup";
    public const string IconUtilMapHead = "IconUtilMapHead";
    public const string IconUtilMapHomicide = "IconUtilMapHomicide";
    public const string IconUtilMapI = "IconUtilMapI";
    public const string IconUtilMapInformation = "IconUtilMapInformation";
    /// <summary>
    /// Seven UtilMap names have an "Incoming" partner listed right after them: Landline, Phase1,
    /// Phase2, Sms, Telematics, Unknowncall and Voip. Appending "Incoming" to one of these, as in
    /// "IconUtilMapSms" + "Incoming", gives the partner's value. For any other UtilMap name it
    /// gives text that matches no constant.
    /// </summary>
    public const string IconUtilMapLandline = "IconUtilMapLandline";
    public const string IconUtilMapLandlineIncoming = "IconUtilMapLandlineIncoming";
    public const string IconUtilMapLegalnote = "IconUtilMapLegalnote";
    public const string IconUtilMapLock = "IconUtilMapLock";
    public const string IconUtilMapMailbox = "IconUtilMapMailbox";
    public const string IconUtilMapMissing = "IconUtilMapMissing";
    public const string IconUtilMapMonitor = "IconUtilMapMonitor";
    public const string IconUtilMapMoon = "IconUtilMapMoon";
    public const string IconUtilMapMydirection = "IconUtilMapMydirection";
    public const string IconUtilMapP = "IconUtilMapP";
    public const string IconUtilMapPhase1 = "IconUtilMapPhase1";
    public const string IconUtilMapPhase1Incoming = "IconUtilMapPhase1Incoming";
    public const string IconUtilMapPhase2 = "IconUtilMapPhase2";
    public const string IconUtilMapPhase2Incoming = "IconUtilMapPhase2Incoming";
    public const string IconUtilMapPills = "IconUtilMapPills";
    public const string IconUtilMapPlate = "IconUtilMapPlate";
    public const string IconUtilMapPlug = "IconUtilMapPlug";
    public const string IconUtilMapPolice = "IconUtilMapPolice";
    public const string IconUtilMapPrinter = "IconUtilMapPrinter";
    public const string IconUtilMapR = "IconUtilMapR";
    public const string IconUtilMapRainfall = "IconUtilMapRainfall";
    public const string IconUtilMapRapidsos = "IconUtilMapRapidsos";
    public const string IconUtilMapSafe = "IconUtilMapSafe";
    public const string IconUtilMapScales = "IconUtilMapScales";
    public const string IconUtilMapScissors = "IconUtilMapScissors";
    public const string IconUtilMapSensor = "IconUtilMapSensor";
    public const string IconUtilMapServer = "IconUtilMapServer";
    public const string IconUtilMapSettings = "IconUtilMapSettings";
    public const string IconUtilMapSheriff = "IconUtilMapSheriff";
    public const string IconUtilMapShopping = "IconUtilMapShopping";
    public const string IconUtilMapShovel = "IconUtilMapShovel";
    public const string IconUtilMapSkull = "IconUtilMapSkull";
    public const string IconUtilMapSms = "IconUtilMapSms";
    public const string IconUtilMapSmsIncoming = "IconUtilMapSmsIncoming";
    public const string IconUtilMapStar = "IconUtilMapStar";
    public const string IconUtilMapStaroflife = "IconUtilMapStaroflife";
    public const string IconUtilMapSuspect = "IconUtilMapSuspect";
    public const string IconUtilMapTarget = "IconUtilMapTarget";
    public const string IconUtilMapTelematics = "IconUtilMapTelematics";
    public const string IconUtilMapTelematicsIncoming = "IconUtilMapTelematicsIncoming";
    public const string IconUtilMapTelephone = "IconUtilMapTelephone";
    public const string IconUtilMapToetag = "IconUtilMapToetag";
    public const string IconUtilMapTools = "IconUtilMapTools";
    public const string IconUtilMapTornado = "IconUtilMapTornado";
    public const string IconUtilMapUnknowncall = "IconUtilMapUnknowncall";
    public const string IconUtilMapUnknowncallIncoming = "IconUtilMapUnknowncallIncoming";
    public const string IconUtilMapVoip = "IconUtilMapVoip";
    public const string IconUtilMapVoipIncoming = "IconUtilMapVoipIncoming";
    public const string IconUtilMapWarning = "IconUtilMapWarning";
    public const string IconUtilMapWarrant = "IconUtilMapWarrant";
    public const string IconUtilMapWater = "IconUtilMapWater";
    public const string IconUtilMapWaves = "IconUtilMapWaves";
    /// <summary>
    /// The numerals run from 1 to 9 with no UtilNumeral0. "IconUtilNumeral" + 4 gives
    /// "IconUtilNumeral4", but 0 or 10 gives text that matches no member.
    /// </summary>
    public const string IconUtilNumeral1 = "IconUtilNumeral1";
    public const string IconUtilNumeral2 = "IconUtilNumeral2";
    public const string IconUtilNumeral3 = "IconUtilNumeral3";
    public const string IconUtilNumeral4 = "IconUtilNumeral4";
    public const string IconUtilNumeral5 = "IconUtilNumeral5";
    public const string IconUtilNumeral6 = "IconUtilNumeral6";
    public const string IconUtilNumeral7 = "IconUtilNumeral7";
    public const string IconUtilNumeral8 = "IconUtilNumeral8";
    public const string IconUtilNumeral9 = "IconUtilNumeral9";
    /// <summary>
    /// The people glyphs sort by role word, so ranks such as Captain, Corporal, Lieutenant and
    /// Sergeant appear alphabetically, not by seniority.
    /// </summary>
    public const string IconUtilPeopleCaptain = "IconUtilPeopleCaptain";
    public const string IconUtilPeopleCitizen = "IconUtilPeopleCitizen";
    public const string IconUtilPeopleCorporal = "IconUtilPeopleCorporal";
    public const string IconUtilPeopleFire = "IconUtilPeopleFire";
    public const string IconUtilPeopleLieutenant = "IconUtilPeopleLieutenant";
    public const string IconUtilPeopleMedical = "IconUtilPeopleMedical";
    public const string IconUtilPeoplePolice = "IconUtilPeoplePolice";
    public const string IconUtilPeopleScuba = "IconUtilPeopleScuba";
    public const string IconUtilPeopleSecurity = "IconUtilPeopleSecurity";
    public const string IconUtilPeopleSergeant = "IconUtilPeopleSergeant";
    public const string IconUtilPeopleSheriff = "IconUtilPeopleSheriff";
    /// <summary>
    /// The Star forms run from 1 to 4. A value outside that range gives a name that is not defined
    /// here.
    /// </summary>
    public const string IconUtilPeopleStar1 = "IconUtilPeopleStar1";
    public const string IconUtilPeopleStar2 = "IconUtilPeopleStar2";
    public const string IconUtilPeopleStar3 = "IconUtilPeopleStar3";
    public const string IconUtilPeopleStar4 = "IconUtilPeopleStar4";
    public const string IconUtilQuestion = "IconUtilQuestion";
    public const string IconUtilRaveButton = "IconUtilRaveButton";
    public const string IconUtilRaveButtonAssailant = "IconUtilRaveButtonAssailant";
    public const string IconUtilRaveButtonFire = "IconUtilRaveButtonFire";
    public const string IconUtilShippingbox = "IconUtilShippingbox";
    public const string IconUtilSignlanguage = "IconUtilSignlanguage";
    public const string IconUtilSiteA = "IconUtilSiteA";
    public const string IconUtilSiteAlert = "IconUtilSiteAlert";
    public const string IconUtilSiteB = "IconUtilSiteB";
    public const string IconUtilSiteBiomonitor = "IconUtilSiteBiomonitor";
    public const string IconUtilSiteBridge = "IconUtilSiteBridge";
    public const string IconUtilSiteBuilding = "IconUtilSiteBuilding";
    public const string IconUtilSiteBurglary = "IconUtilSiteBurglary";
    public const string IconUtilSiteC = "IconUtilSiteC";
    /// <summary>
    /// These site camera names repeat the Camera suffixes from the upper part of the list, with
    /// different values.
    /// </summary>
    public const string IconUtilSiteCamera = "IconUtilSiteCamera";
    public const string IconUtilSiteCamera3Head = "IconUtilSiteCamera3Head";
    public const string IconUtilSiteCamera4Head = "IconUtilSiteCamera4Head";
    public const string IconUtilSiteCameraBullet = "IconUtilSiteCameraBullet";
    public const string IconUtilSiteCameraDome = "IconUtilSiteCameraDome";
    public const string IconUtilSiteCameraFisheye = "IconUtilSiteCameraFisheye";
    public const string IconUtilSiteCameraMount = "IconUtilSiteCameraMount";
    public const string IconUtilSiteCameraPtz = "IconUtilSiteCameraPtz";
    public const string IconUtilSiteCounterfeit = "IconUtilSiteCounterfeit";
    public const string IconUtilSiteCourt = "IconUtilSiteCourt";
    public const string IconUtilSiteCrossingguard = "IconUtilSiteCrossingguard";
    public const string IconUtilSiteD = "IconUtilSiteD";
    public const string IconUtilSiteDashboard = "IconUtilSiteDashboard";
    public const string IconUtilSiteDisturbance = "IconUtilSiteDisturbance";
    public const string IconUtilSiteDrugs = "IconUtilSiteDrugs";
    public const string IconUtilSiteFamilyOffense = "IconUtilSiteFamilyOffense";
    public const string IconUtilSiteFishing = "IconUtilSiteFishing";
    public const string IconUtilSiteFloorplan = "IconUtilSiteFloorplan";
    public const string IconUtilSiteForgery = "IconUtilSiteForgery";
    public const string IconUtilSiteFuel = "IconUtilSiteFuel";
    public const string IconUtilSiteGangActivity = "IconUtilSiteGangActivity";
    public const string IconUtilSiteGraffiti = "IconUtilSiteGraffiti";
    public const string IconUtilSiteGunshot = "IconUtilSiteGunshot";
    public const string IconUtilSiteHelipad = "IconUtilSiteHelipad";
    public const string IconUtilSiteHunting = "IconUtilSiteHunting";
    public const string IconUtilSiteJail = "IconUtilSiteJail";
    public const string IconUtilSiteLarceny = "IconUtilSiteLarceny";
    public const string IconUtilSiteNoentry = "IconUtilSiteNoentry";
    public const string IconUtilSiteOutline = "IconUtilSiteOutline";
    public const string IconUtilSitePower = "IconUtilSitePower";
    public const string IconUtilSitePublicworks = "IconUtilSitePublicworks";
    public const string IconUtilSiteRailroad = "IconUtilSiteRailroad";
    public const string IconUtilSiteReactor = "IconUtilSiteReactor";
    public const string IconUtilSiteRoad = "IconUtilSiteRoad";
    public const string IconUtilSiteRoadclosure = "IconUtilSiteRoadclosure";
    public const string IconUtilSiteRoadwork = "IconUtilSiteRoadwork";
    public const string IconUtilSiteSatellite = "IconUtilSiteSatellite";
    public const string IconUtilSiteSearch = "IconUtilSiteSearch";
    public const string IconUtilSiteShelter = "IconUtilSiteShelter";
    public const string IconUtilSiteShotdetection = "IconUtilSiteShotdetection";
    public const string IconUtilSiteShotspotter = "IconUtilSiteShotspotter";
    public const string IconUtilSiteStolenvehicle = "IconUtilSiteStolenvehicle";
    public const string IconUtilSiteStop = "IconUtilSiteStop";
    public const string IconUtilSiteStopsign = "IconUtilSiteStopsign";
    public const string IconUtilSiteSuspicious = "IconUtilSiteSuspicious";
    public const string IconUtilSiteTower = "IconUtilSiteTower";
    public const string IconUtilSiteToxicEvent = "IconUtilSiteToxicEvent";
    public const string IconUtilSiteToxutilEvent = "IconUtilSiteToxutilEvent";
    public const string IconUtilSiteTrafficlight = "IconUtilSiteTrafficlight";
    public const string IconUtilSiteTrafficstop = "IconUtilSiteTrafficstop";
    public const string IconUtilSiteVandalism = "IconUtilSiteVandalism";
    /// <summary>
    /// Vehicleimpact and VehicleImpact differ only in the case of one letter. An ordinal comparison
    /// keeps them apart, but a case-insensitive one treats them as the same key: adding both to a
    /// Dictionary built with StringComparer.OrdinalIgnoreCase through Add throws. With case ignored
    /// they also compare equal, so the sort rule does not fix their relative order.
    /// </summary>
    public const string IconUtilSiteVehicleimpact = "IconUtilSiteVehicleimpact";
    public const string IconUtilSiteVehicleImpact = "IconUtilSiteVehicleImpact";
    /// <summary>
    /// Videoanalytic and VideoAnalytic are another pair that differ only in case, with the same
    /// consequences for case-insensitive lookups as the pair above.
    /// </summary>
    public const string IconUtilSiteVideoanalytic = "IconUtilSiteVideoanalytic";
    public const string IconUtilSiteVideoAnalytic = "IconUtilSiteVideoAnalytic";
    public const string IconUtilSiteWaterlevel = "IconUtilSiteWaterlevel";
    /// <summary>
    /// Weaponsoffence and Weaponsoffense differ by one letter, 'c' against 's', and both are
    /// defined. The exact spelling decides which constant a caller gets.
    /// </summary>
    public const string IconUtilSiteWeaponsoffence = "IconUtilSiteWeaponsoffence";
    public const string IconUtilSiteWeaponsoffense = "IconUtilSiteWeaponsoffense";
    public const string IconUtilStdCamera = "IconUtilStdCamera";
    public const string IconUtilStungun = "IconUtilStungun";
    public const string IconUtilSuspect = "IconUtilSuspect";
    /// <summary>
    /// The unit block covers vehicles, aircraft and personnel in alphabetical order. Similar words
    /// here, such as FireEngine and Firetruck, or Pickuptruck and Dumptruck, are separate
    /// constants.
    /// </summary>
    public const string IconUtilUnitAirplane = "IconUtilUnitAirplane";
    public const string IconUtilUnitBicycle = "IconUtilUnitBicycle";
    public const string IconUtilUnitBoat = "IconUtilUnitBoat";
    public const string IconUtilUnitBoatPump = "IconUtilUnitBoatPump";
    public const string IconUtilUnitBulldozer = "IconUtilUnitBulldozer";
    public const string IconUtilUnitBus = "IconUtilUnitBus";
    public const string IconUtilUnitCar = "IconUtilUnitCar";
    public const string IconUtilUnitCommander = "IconUtilUnitCommander";
    public const string IconUtilUnitContainertruck = "IconUtilUnitContainertruck";
    public const string IconUtilUnitCrane = "IconUtilUnitCrane";
    public const string IconUtilUnitDown = "IconUtilUnitDown";
    public const string IconUtilUnitDumptruck = "IconUtilUnitDumptruck";
    public const string IconUtilUnitEmergencymgmt = "IconUtilUnitEmergencymgmt";
    public const string IconUtilUnitEms = "IconUtilUnitEms";
    public const string IconUtilUnitFireEngine = "IconUtilUnitFireEngine";
    public const string IconUtilUnitFiretruck = "IconUtilUnitFiretruck";
    public const string IconUtilUnitGarbage = "IconUtilUnitGarbage";
    public const string IconUtilUnitHeavyrescue = "IconUtilUnitHeavyrescue";
    public const string IconUtilUnitHelicopter = "IconUtilUnitHelicopter";
    public const string IconUtilUnitK9 = "IconUtilUnitK9";
    public const string IconUtilUnitMotorcycle = "IconUtilUnitMotorcycle";
    public const string IconUtilUnitO2 = "IconUtilUnitO2";
    public const string IconUtilUnitParksRec = "IconUtilUnitParksRec";
    public const string IconUtilUnitPepperspray = "IconUtilUnitPepperspray";
    public const string IconUtilUnitPickuptruck = "IconUtilUnitPickuptruck";
    /// <summary>
    /// Policecar has a base name and Cover, Siren and Surveillance forms, which follow it under the
    /// prefix rule.
    /// </summary>
    public const string IconUtilUnitPolicecar = "IconUtilUnitPolicecar";
    public const string IconUtilUnitPolicecarCover = "IconUtilUnitPolicecarCover";
    public const string IconUtilUnitPolicecarSiren = "IconUtilUnitPolicecarSiren";
    public const string IconUtilUnitPolicecarSurveillance = "IconUtilUnitPolicecarSurveillance";
    public const string IconUtilUnitPump = "IconUtilUnitPump";
    public const string IconUtilUnitRadiation = "IconUtilUnitRadiation";
    public const string IconUtilUnitRadio = "IconUtilUnitRadio";
    public const string IconUtilUnitRunning = "IconUtilUnitRunning";
    public const string IconUtilUnitSecurity = "IconUtilUnitSecurity";
    public const string IconUtilUnitSmartphone = "IconUtilUnitSmartphone";
    public const string IconUtilUnitSuv = "IconUtilUnitSuv";
    public const string IconUtilUnitSwat = "IconUtilUnitSwat";
    public const string IconUtilUnitTablet = "IconUtilUnitTablet";
    public const string IconUtilUnitTaxi = "IconUtilUnitTaxi";
    public const string IconUtilUnitTrain = "IconUtilUnitTrain";
    public const string IconUtilUnitUav = "IconUtilUnitUav";
    public const string IconUtilUnitUtility = "IconUtilUnitUtility";
    public const string IconUtilUnitVan = "IconUtilUnitVan";
    public const string IconUtilUnitVestpierce = "IconUtilUnitVestpierce";
    public const string IconUtilUnitWalking = "IconUtilUnitWalking";
    public const string IconVehicle = "IconVehicle";
    public const string IconVideo = "IconVideo";
    public const string IconVideoFilm = "IconVideoFilm";
    public const string IconVideoNight = "IconVideoNight";
    public const string IconVideoRedaction = "IconVideoRedaction";
    public const string IconVideoSecure = "IconVideoSecure";
    public const string IconVideoSettings = "IconVideoSettings";
    /// <summary>
    /// ViewCollapse and ViewExpand are split by the ViewcontrolCondensed and ViewcontrolDefault
    /// names. With case ignored, "viewco" sorts before "viewex".
    /// </summary>
    public const string IconViewCollapse = "IconViewCollapse";
    public const string IconViewcontrolCondensed = "IconViewcontrolCondensed";
    public const string IconViewcontrolDefault = "IconViewcontrolDefault";
    public const string IconViewExpand = "IconViewExpand";
    public const string IconVisibilityOff = "IconVisibilityOff";
    public const string IconVisibilityOn = "IconVisibilityOn";
    public const string IconVoiceAssist = "IconVoiceAssist";
    public const string IconVox = "IconVox";
    public const string IconVoxOff = "IconVoxOff";
    public const string IconVp = "IconVp";
    public const string IconVrsm = "IconVrsm";
    public const string IconWarning = "IconWarning";
    public const string IconWarrant = "IconWarrant";
    public const string IconWatch = "IconWatch";
    public const string IconWave5kAudio = "IconWave5kAudio";
    public const string IconWave5kText = "IconWave5kText";
    public const string IconWaypoint = "IconWaypoint";
    /// <summary>
    /// Wifi levels run from 0 to 4, the same range as the Battery names. "IconWifiLevel" + 2 gives
    /// "IconWifiLevel2", and 5 gives text that matches no constant.
    /// </summary>
    public const string IconWifiLevel0 = "IconWifiLevel0";
    public const string IconWifiLevel1 = "IconWifiLevel1";
    public const string IconWifiLevel2 = "IconWifiLevel2";
    public const string IconWifiLevel3 = "IconWifiLevel3";
    public const string IconWifiLevel4 = "IconWifiLevel4";
    /// <summary>
    /// Wildcard has Inactive and Unknown forms, which follow the base name under the prefix rule.
    /// </summary>
    public const string IconWildcard = "IconWildcard";
    public const string IconWildcardInactive = "IconWildcardInactive";
    public const string IconWildcardUnknown = "IconWildcardUnknown";
    public const string IconWorkflow = "IconWorkflow";
    public const string IconWorld = "IconWorld";
    public const string IconWorldOffline = "IconWorldOffline";
    public const string IconWww = "IconWww";
    /// <summary>
    /// The Zone names sort as Filter, OfInterest, OfInterestOff, Patrol, PatrolOff. The unrelated
    /// ExclusionPatrol and ExclusionPatrolOff further up use the same "Off" form.
    /// </summary>
    public const string IconZoneFilter = "IconZoneFilter";
    public const string IconZoneOfInterest = "IconZoneOfInterest";
    public const string IconZoneOfInterestOff = "IconZoneOfInterestOff";
    public const string IconZonePatrol = "IconZonePatrol";
    public const string IconZonePatrolOff = "IconZonePatrolOff";
    public const string IconZoom = "IconZoom";
    public const string IconZoomIn = "IconZoomIn";
    /// <summary>
    /// ZoomOut is the last name in sorted order. A new constant only goes after it if its name
    /// sorts after "IconZoomOut" with case ignored.
    /// </summary>
    public const string IconZoomOut = "IconZoomOut";
}
