/*
 * Holds a flat catalogue of public string constants in which every value is the exact text of its
 * own identifier, so IconNames.IconAdd evaluates to "IconAdd". Nothing here runs: there are no
 * methods and no mutable state, and callers need no order of calls because each member is a
 * compile-time constant read directly. C# copies const values into every assembly that references
 * them, so a changed value only reaches other compiled code after that code is rebuilt. Members
 * are kept in case-insensitive alphabetical order, with digits sorting before letters.
 */
namespace Pelravel.Responder.Infrastructure.Util.Icons
{
    /// <summary>
    /// Because the class is static, it cannot be instantiated or derived from, and callers reach
    /// its members through the type name or a using static directive. Each const is implicitly
    /// static, so no instance exists and no initialisation runs. The values can appear where only
    /// constant expressions are allowed: switch case labels, attribute arguments and
    /// optional-parameter defaults. All values are distinct, so every member can be a label in one
    /// string switch without a duplicate-case compile error.
    /// </summary>
    public static class IconNames
    {
        /// <summary>
        /// Icon2D and Icon3D come first because digits sort before letters. Keep the rule that
        /// value equals identifier, so that nameof(IconNames.Icon2D) and IconNames.Icon2D give the
        /// same string. The compiler never compares the two, so a rename that changes only the
        /// identifier or only the literal breaks the match without any error. After the shared
        /// "Icon" prefix, the text here starts with a digit, so "2D" alone could not be a C#
        /// identifier.
        /// </summary>
        public const string Icon2D = "Icon2D";
        public const string Icon3D = "Icon3D";
        /// <summary>
        /// Matching is exact. The == operator on strings and the default comparer of
        /// Dictionary&lt;string, T&gt; are ordinal and case-sensitive, so "IconAbandonedPSAP" is
        /// not equal to this value even though it differs only in letter case.
        /// </summary>
        public const string IconAbandonedPsap = "IconAbandonedPsap";
        public const string IconActivitylog = "IconActivitylog";
        public const string IconActualsize = "IconActualsize";
        /// <summary>
        /// IconAdd is a leading substring of IconAddRemove, IconAddTask and IconAddToQueue.
        /// Equality keeps the four apart. A lookup built on StartsWith or Contains would match the
        /// search text "IconAdd" against all four of them.
        /// </summary>
        public const string IconAdd = "IconAdd";
        public const string IconAddRemove = "IconAddRemove";
        public const string IconAddTask = "IconAddTask";
        public const string IconAddToQueue = "IconAddToQueue";
        public const string IconAgencyBadgeBlank = "IconAgencyBadgeBlank";
        public const string IconAgencyBuilding = "IconAgencyBuilding";
        public const string IconAlertInline = "IconAlertInline";
        public const string IconAll = "IconAll";
        public const string IconAppearanceSearch = "IconAppearanceSearch";
        public const string IconAppService = "IconAppService";
        public const string IconAppServiceCancel = "IconAppServiceCancel";
        public const string IconAppServicePending = "IconAppServicePending";
        /// <summary>
        /// The arrow directions run Down, Left, Right, Up, which is alphabetical and not clockwise.
        /// IconArrowSort and IconArrowSortUp fall between Right and Up. There is a sort value
        /// ending in Up but none ending in Down, so appending "Down" to IconArrowSort gives
        /// "IconArrowSortDown", which no constant holds.
        /// </summary>
        public const string IconArrowDown = "IconArrowDown";
        public const string IconArrowLeft = "IconArrowLeft";
        public const string IconArrowRight = "IconArrowRight";
        public const string IconArrowSort = "IconArrowSort";
        public const string IconArrowSortUp = "IconArrowSortUp";
        public const string IconArrowUp = "IconArrowUp";
        public const string IconAssociation = "IconAssociation";
        public const string IconAsterisk = "IconAsterisk";
        public const string IconAsteriskStandard = "IconAsteriskStandard";
        /// <summary>
        /// IconAttachFile sorts before the IconAttachment group because, ignoring case, "attachf"
        /// comes before "attachm". It does not share the "IconAttachment" stem, so composing that
        /// stem with "File" gives "IconAttachmentFile", which is undefined. Only Location, Picture,
        /// Video and Voicenote are defined as suffixes of that stem.
        /// </summary>
        public const string IconAttachFile = "IconAttachFile";
        public const string IconAttachment = "IconAttachment";
        public const string IconAttachmentLocation = "IconAttachmentLocation";
        public const string IconAttachmentPicture = "IconAttachmentPicture";
        public const string IconAttachmentVideo = "IconAttachmentVideo";
        public const string IconAttachmentVoicenote = "IconAttachmentVoicenote";
        public const string IconAudioBluetooth = "IconAudioBluetooth";
        public const string IconAudioControl = "IconAudioControl";
        /// <summary>
        /// The deafen pair is the bare value plus an Off variant. Its on state is therefore the
        /// unsuffixed IconAudioDeafen and not a name ending in "On".
        /// </summary>
        public const string IconAudioDeafen = "IconAudioDeafen";
        public const string IconAudioDeafenOff = "IconAudioDeafenOff";
        public const string IconAudioDropdown = "IconAudioDropdown";
        /// <summary>
        /// IconAudioHAC sits after IconAudioDropdown and before IconAudioHandset because case is
        /// ignored when ordering: "hac" comes before "han". An ordinal sort puts upper-case letters
        /// before all lower-case ones and would scatter names such as this one. Insert new members
        /// by case-insensitive order so the list stays in step.
        /// </summary>
        public const string IconAudioHAC = "IconAudioHAC";
        public const string IconAudioHandset = "IconAudioHandset";
        public const string IconAudioHandsetSpeaker = "IconAudioHandsetSpeaker";
        public const string IconAudioHeadset = "IconAudioHeadset";
        public const string IconAudioRedaction = "IconAudioRedaction";
        public const string IconAudioSettings = "IconAudioSettings";
        public const string IconAudioSmartphone = "IconAudioSmartphone";
        /// <summary>
        /// The three numbered mutes show that digits sort as characters and not as numbers.
        /// "10Mute" comes before "1Mute" because '0' precedes 'M', and both come before "5Mute".
        /// Apart from these, the bare IconAudioSpeaker and seven word-suffixed states (HighOff,
        /// Low, Mid, Mute, Null, Off, On) are separate values. Code that maps a volume level onto
        /// this family must choose each name explicitly, since no single numeric pattern covers the
        /// set.
        /// </summary>
        public const string IconAudioSpeaker = "IconAudioSpeaker";
        public const string IconAudioSpeaker10Mute = "IconAudioSpeaker10Mute";
        public const string IconAudioSpeaker1Mute = "IconAudioSpeaker1Mute";
        public const string IconAudioSpeaker5Mute = "IconAudioSpeaker5Mute";
        public const string IconAudioSpeakerHighOff = "IconAudioSpeakerHighOff";
        public const string IconAudioSpeakerLow = "IconAudioSpeakerLow";
        public const string IconAudioSpeakerMid = "IconAudioSpeakerMid";
        public const string IconAudioSpeakerMute = "IconAudioSpeakerMute";
        /// <summary>
        /// This is an ordinary non-null string whose text includes the word "Null". Code that
        /// checks a looked-up name for null will not treat this value as missing.
        /// </summary>
        public const string IconAudioSpeakerNull = "IconAudioSpeakerNull";
        public const string IconAudioSpeakerOff = "IconAudioSpeakerOff";
        public const string IconAudioSpeakerOn = "IconAudioSpeakerOn";
        /// <summary>
        /// The words after "Auto" are written as one lower-case run, "switchnetwork". The string
        /// "IconAutoSwitchNetwork" would therefore not match. The same spelling appears in
        /// IconSwitchnetwork further down, which is a separate value.
        /// </summary>
        public const string IconAutoswitchnetwork = "IconAutoswitchnetwork";
        public const string IconAutoswitchnetworkDisabled = "IconAutoswitchnetworkDisabled";
        public const string IconAvatar = "IconAvatar";
        /// <summary>
        /// IconAVLAvailable and IconAVLUnavailable form their own available/unavailable pair. It is
        /// separate from IconMenuAvailable/IconMenuUnavailable and from the IconStatus family.
        /// Moving a value between these families means choosing a different constant, not changing
        /// a suffix.
        /// </summary>
        public const string IconAVLAvailable = "IconAVLAvailable";
        public const string IconAVLUnavailable = "IconAVLUnavailable";
        /// <summary>
        /// Only the steps 5, 10 and 30 exist here. They are listed as 10, 30, 5 because the order
        /// is by character. Formatting "IconBack" with 15 gives "IconBack15", which matches
        /// nothing. IconBackspace follows the numbered steps because 's' sorts after every digit.
        /// </summary>
        public const string IconBack = "IconBack";
        public const string IconBack10 = "IconBack10";
        public const string IconBack30 = "IconBack30";
        public const string IconBack5 = "IconBack5";
        public const string IconBackspace = "IconBackspace";
        public const string IconBadgeNew = "IconBadgeNew";
        public const string IconBaseIntercom = "IconBaseIntercom";
        /// <summary>
        /// The A and S stems each have a version with a trailing "1" and a version without. The
        /// unsuffixed name sorts first because a string that is a leading part of another orders
        /// before it.
        /// </summary>
        public const string IconBaseMainA = "IconBaseMainA";
        public const string IconBaseMainA1 = "IconBaseMainA1";
        public const string IconBaseMainS = "IconBaseMainS";
        public const string IconBaseMainS1 = "IconBaseMainS1";
        /// <summary>
        /// Battery levels run from 0 to 4. A caller that formats "IconBattery" plus a level gets a
        /// defined name only for 0 to 4, and level 5 gives "IconBattery5", which is not in this
        /// class. IconBatteryLow is a separate word-suffixed value that numeric formatting never
        /// produces.
        /// </summary>
        public const string IconBattery0 = "IconBattery0";
        public const string IconBattery1 = "IconBattery1";
        public const string IconBattery2 = "IconBattery2";
        public const string IconBattery3 = "IconBattery3";
        public const string IconBattery4 = "IconBattery4";
        public const string IconBatteryLow = "IconBatteryLow";
        public const string IconBicycle = "IconBicycle";
        public const string IconBoat = "IconBoat";
        public const string IconBodyWornRedaction = "IconBodyWornRedaction";
        public const string IconBold = "IconBold";
        public const string IconBooking = "IconBooking";
        public const string IconBookmark = "IconBookmark";
        public const string IconBookmarkAddMark = "IconBookmarkAddMark";
        public const string IconBookmarkNext = "IconBookmarkNext";
        public const string IconBookmarkPrevious = "IconBookmarkPrevious";
        public const string IconBookmarkRemoveMark = "IconBookmarkRemoveMark";
        public const string IconBrightness = "IconBrightness";
        public const string IconBulletList = "IconBulletList";
        public const string IconBus = "IconBus";
        public const string IconCalendar = "IconCalendar";
        public const string IconCall = "IconCall";
        public const string IconCallEnd = "IconCallEnd";
        public const string IconCallError = "IconCallError";
        /// <summary>
        /// "Highpriority" is written with a lower-case 'p'. IconPriorityHigh, further down, puts
        /// the two words in the opposite order. Both are separate exact strings, and a capitalised
        /// "IconCallHighPriority" matches neither.
        /// </summary>
        public const string IconCallHighpriority = "IconCallHighpriority";
        public const string IconCallHold = "IconCallHold";
        /// <summary>
        /// Incoming and outgoing each have a bare value and a Phone-suffixed value, four strings in
        /// all. The bare name is a leading part of the suffixed one, so only equality, not prefix
        /// matching, tells them apart.
        /// </summary>
        public const string IconCallIncoming = "IconCallIncoming";
        public const string IconCallIncomingPhone = "IconCallIncomingPhone";
        public const string IconCallOutgoing = "IconCallOutgoing";
        public const string IconCallOutgoingPhone = "IconCallOutgoingPhone";
        public const string IconCallPending = "IconCallPending";
        public const string IconCallReleased = "IconCallReleased";
        public const string IconCallRinging = "IconCallRinging";
        /// <summary>
        /// The four real-time-text values are separate flat names, not combined flags. The last of
        /// them ends in "Release", not "Released". Appending "Released" to "IconCallRttTty" gives
        /// "IconCallRttTtyReleased", which no constant holds. Composed names in this group must
        /// follow the exact endings shown.
        /// </summary>
        public const string IconCallRtt = "IconCallRtt";
        public const string IconCallRttReleased = "IconCallRttReleased";
        public const string IconCallRttTty = "IconCallRttTty";
        public const string IconCallRttTtyRelease = "IconCallRttTtyRelease";
        public const string IconCallSecure = "IconCallSecure";
        public const string IconCallTransfer = "IconCallTransfer";
        public const string IconCamera = "IconCamera";
        /// <summary>
        /// IconCamera3Head and IconCamera4Head come right after IconCamera because digits sort
        /// before letters. Error and Play suffixes exist only for Mobile and Ptz, and Mount has
        /// Play only. Appending "Error" to IconCameraMount gives a string that is not defined here.
        /// </summary>
        public const string IconCamera3Head = "IconCamera3Head";
        public const string IconCamera4Head = "IconCamera4Head";
        public const string IconCameraBarcode = "IconCameraBarcode";
        public const string IconCameraBodyworn = "IconCameraBodyworn";
        public const string IconCameraBullet = "IconCameraBullet";
        public const string IconCameraDome = "IconCameraDome";
        public const string IconCameraFisheye = "IconCameraFisheye";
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
        public const string IconCaptureAddMark = "IconCaptureAddMark";
        public const string IconCar = "IconCar";
        public const string IconCards = "IconCards";
        public const string IconCardsAll = "IconCardsAll";
        public const string IconCargotruck = "IconCargotruck";
        public const string IconCenterLocation = "IconCenterLocation";
        public const string IconCentralisedLogging = "IconCentralisedLogging";
        /// <summary>
        /// The chain, channel-marker and filter pairs follow the bare-plus-Off pattern, with no On
        /// variant. Appending "On" to IconChain gives "IconChainOn", which is undefined. The link
        /// state is therefore the bare value paired with IconChainOff.
        /// </summary>
        public const string IconChain = "IconChain";
        public const string IconChainOff = "IconChainOff";
        public const string IconChannelKnob = "IconChannelKnob";
        public const string IconChannelKnobLock = "IconChannelKnobLock";
        public const string IconChannelMarker = "IconChannelMarker";
        public const string IconChannelMarkerOff = "IconChannelMarkerOff";
        /// <summary>
        /// The checkbox has three values (Checked, Half, Unchecked), so a tri-state flag can map
        /// onto them one to one. IconCheck is a separate, unprefixed value and is not part of that
        /// set.
        /// </summary>
        public const string IconCheck = "IconCheck";
        public const string IconCheckboxChecked = "IconCheckboxChecked";
        public const string IconCheckboxHalf = "IconCheckboxHalf";
        public const string IconCheckboxUnchecked = "IconCheckboxUnchecked";
        public const string IconChevronDown = "IconChevronDown";
        public const string IconChevronLeft = "IconChevronLeft";
        public const string IconChevronRight = "IconChevronRight";
        public const string IconChevronUp = "IconChevronUp";
        /// <summary>
        /// Dark and Light variants appear for both the circle and the contact-picture families.
        /// Each theme variant is its own constant, so switching theme means switching which named
        /// constant is used.
        /// </summary>
        public const string IconCircleDark = "IconCircleDark";
        public const string IconCircleLight = "IconCircleLight";
        public const string IconCitation = "IconCitation";
        public const string IconCivil = "IconCivil";
        public const string IconClipRedaction = "IconClipRedaction";
        public const string IconClock = "IconClock";
        /// <summary>
        /// The cloud values cover six states: Check, Error, Paused, Sync, Upload and Waiting. There
        /// is no bare "IconCloud", so code that strips the state suffix to reach a base name will
        /// not find one here.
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
        public const string IconCollapse = "IconCollapse";
        public const string IconCollapseLeft = "IconCollapseLeft";
        public const string IconColor = "IconColor";
        public const string IconCommandcentralApp = "IconCommandcentralApp";
        public const string IconCommandLine = "IconCommandLine";
        public const string IconConnections = "IconConnections";
        /// <summary>
        /// There are eight contact-picture variants, from Broadcast to Radio.
        /// IconContactPictureGroup (singular) and IconContactsGroups (plural, under the Contacts
        /// stem) belong to different stems and are separate strings.
        /// </summary>
        public const string IconContactPictureBroadcast = "IconContactPictureBroadcast";
        public const string IconContactPictureDark = "IconContactPictureDark";
        public const string IconContactPictureEnterprise = "IconContactPictureEnterprise";
        public const string IconContactPictureGroup = "IconContactPictureGroup";
        public const string IconContactPictureIncident = "IconContactPictureIncident";
        public const string IconContactPictureLight = "IconContactPictureLight";
        public const string IconContactPictureOrg = "IconContactPictureOrg";
        public const string IconContactPictureRadio = "IconContactPictureRadio";
        public const string IconContacts = "IconContacts";
        public const string IconContactsAvailable = "IconContactsAvailable";
        public const string IconContactsBusy = "IconContactsBusy";
        /// <summary>
        /// IconContactsGroupAdd (singular "Group") and IconContactsGroupsAdd (plural) differ by one
        /// letter and both exist. A hand-typed string with the wrong number does not fail. It
        /// silently matches the other constant, so referring to these by member name avoids that
        /// mix-up.
        /// </summary>
        public const string IconContactsGroupAdd = "IconContactsGroupAdd";
        public const string IconContactsGroups = "IconContactsGroups";
        public const string IconContactsGroupsAdd = "IconContactsGroupsAdd";
        public const string IconContactsGroupsAvatar = "IconContactsGroupsAvatar";
        public const string IconContactsPeople = "IconContactsPeople";
        public const string IconContactsPeopleAdd = "IconContactsPeopleAdd";
        public const string IconContactsSecurity = "IconContactsSecurity";
        public const string IconContactsSettings = "IconContactsSettings";
        public const string IconConvergedActive = "IconConvergedActive";
        public const string IconConvergedChange = "IconConvergedChange";
        public const string IconConvergedError = "IconConvergedError";
        public const string IconConversation = "IconConversation";
        public const string IconConversationNew = "IconConversationNew";
        public const string IconCoordinates = "IconCoordinates";
        public const string IconCopy = "IconCopy";
        public const string IconCopyFolder = "IconCopyFolder";
        public const string IconCredential = "IconCredential";
        /// <summary>
        /// IconCuffs and IconUtilHandcuffs are separate values that end in overlapping words. A
        /// search on the word "cuffs" finds both only when it is case-insensitive, because the
        /// top-level name has "Cuffs" and the util name has "cuffs".
        /// </summary>
        public const string IconCuffs = "IconCuffs";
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
        public const string IconDialpad = "IconDialpad";
        public const string IconDiskdrive = "IconDiskdrive";
        public const string IconDispatch = "IconDispatch";
        public const string IconDoorClosed = "IconDoorClosed";
        public const string IconDoorOpen = "IconDoorOpen";
        public const string IconDormant = "IconDormant";
        /// <summary>
        /// Download has Error and Warning variants, while IconFileDownload is a separate name under
        /// the File stem. A prefix search on "IconDownload" does not reach that file value.
        /// </summary>
        public const string IconDownload = "IconDownload";
        public const string IconDownloadError = "IconDownloadError";
        public const string IconDownloadWarning = "IconDownloadWarning";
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
        /// The emergency family is the bare value plus Acked, Active, Cancel, Message and Remote.
        /// IconTimelineAcked and IconTimelineCancel, further down, use the same endings under a
        /// different stem and are distinct strings.
        /// </summary>
        public const string IconEmergency = "IconEmergency";
        public const string IconEmergencyAcked = "IconEmergencyAcked";
        public const string IconEmergencyActive = "IconEmergencyActive";
        public const string IconEmergencyCancel = "IconEmergencyCancel";
        public const string IconEmergencyMessage = "IconEmergencyMessage";
        public const string IconEmergencyRemote = "IconEmergencyRemote";
        public const string IconEmoji = "IconEmoji";
        public const string IconEmsignia = "IconEmsignia";
        public const string IconEmsigniaDark = "IconEmsigniaDark";
        public const string IconEmsigniaLight = "IconEmsigniaLight";
        public const string IconEncryptAnalog = "IconEncryptAnalog";
        public const string IconEncryptKeyfail = "IconEncryptKeyfail";
        /// <summary>
        /// IconErase and IconEraser differ only by a trailing 'r'. The shorter name sorts first
        /// because a leading substring orders before the longer string.
        /// </summary>
        public const string IconErase = "IconErase";
        public const string IconEraser = "IconEraser";
        /// <summary>
        /// The plain IconError and its Low and Secondary variants are top-level values.
        /// IconSystemStatusErrorSecondary ends the same way but is unrelated text under the
        /// SystemStatus stem.
        /// </summary>
        public const string IconError = "IconError";
        public const string IconErrorLow = "IconErrorLow";
        public const string IconErrorSecondary = "IconErrorSecondary";
        public const string IconEvent = "IconEvent";
        public const string IconEvidence = "IconEvidence";
        public const string IconEvidenceDigital = "IconEvidenceDigital";
        public const string IconExclamationMark = "IconExclamationMark";
        /// <summary>
        /// The exclusion-patrol pair follows the bare-plus-Off pattern. So do the zone pairs near
        /// the end of the list.
        /// </summary>
        public const string IconExclusionPatrol = "IconExclusionPatrol";
        public const string IconExclusionPatrolOff = "IconExclusionPatrolOff";
        public const string IconExpandDown = "IconExpandDown";
        public const string IconExpandRight = "IconExpandRight";
        public const string IconExport = "IconExport";
        /// <summary>
        /// Nothing in this class gives IconFallback any special role. It is one more constant, and
        /// any default-substitution behaviour belongs to the code that uses it.
        /// </summary>
        public const string IconFallback = "IconFallback";
        public const string IconFaq = "IconFaq";
        /// <summary>
        /// In every pair that has both Off and On here, the Off member comes first because 'f'
        /// sorts before 'n'. This holds for Favorite, Flag, Light, Mute, Sensors, Visibility,
        /// Togglelabel, NetworkSignal, AudioSpeaker and PttLowpower.
        /// </summary>
        public const string IconFavoriteOff = "IconFavoriteOff";
        public const string IconFavoriteOn = "IconFavoriteOn";
        public const string IconFile = "IconFile";
        public const string IconFileCabinet = "IconFileCabinet";
        public const string IconFileCheck = "IconFileCheck";
        public const string IconFileDownload = "IconFileDownload";
        /// <summary>
        /// The file-type values use a lower-case "type" (IconFiletypePdf, not IconFileTypePdf).
        /// They sit between IconFileDownload and IconFileUpload because, ignoring case, "filet"
        /// falls between "filed" and "fileu". IconFiletypeUnknown is separate from
        /// IconPriorityUnknown and IconStatusUnknown.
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
        /// IconFilterSm, IconFilterSmOff and IconFilterClearSm share the "Sm" ending. In the clear
        /// variant "Clear" comes before it, so appending "Clear" to IconFilterSm gives an undefined
        /// string.
        /// </summary>
        public const string IconFilterClearSm = "IconFilterClearSm";
        public const string IconFilterSm = "IconFilterSm";
        public const string IconFilterSmOff = "IconFilterSmOff";
        public const string IconFirmwareAssign = "IconFirmwareAssign";
        public const string IconFlagOff = "IconFlagOff";
        public const string IconFlagOn = "IconFlagOn";
        public const string IconFlash = "IconFlash";
        public const string IconFlashOff = "IconFlashOff";
        public const string IconFloorplan = "IconFloorplan";
        public const string IconFolder = "IconFolder";
        public const string IconFolderAdd = "IconFolderAdd";
        public const string IconFolderFavorites = "IconFolderFavorites";
        public const string IconFolderUpload = "IconFolderUpload";
        public const string IconFormatting = "IconFormatting";
        /// <summary>
        /// The forward steps match the back steps exactly: 5, 10 and 30 only, listed as 10, 30, 5
        /// by character order. A step value that has a Back constant also has a Forward constant.
        /// </summary>
        public const string IconForward = "IconForward";
        public const string IconForward10 = "IconForward10";
        public const string IconForward30 = "IconForward30";
        public const string IconForward5 = "IconForward5";
        public const string IconFrequency = "IconFrequency";
        public const string IconFullscreen = "IconFullscreen";
        public const string IconFullVideo = "IconFullVideo";
        /// <summary>
        /// IconGallery, IconGalleryGrid and IconGalleryList are gallery view values. IconListview
        /// under the List stem is a separate string, so switching layouts means choosing between
        /// differently prefixed constants.
        /// </summary>
        public const string IconGallery = "IconGallery";
        public const string IconGalleryGrid = "IconGalleryGrid";
        public const string IconGalleryList = "IconGalleryList";
        public const string IconGetStarted = "IconGetStarted";
        public const string IconGlyphBullet = "IconGlyphBullet";
        public const string IconGps = "IconGps";
        public const string IconGpsBusy = "IconGpsBusy";
        /// <summary>
        /// The data-only and voice-only groups are two flat values with no plain "IconGroups" base.
        /// A bare-name lookup for that stem finds nothing.
        /// </summary>
        public const string IconGroupsDataOnly = "IconGroupsDataOnly";
        public const string IconGroupsVoiceOnly = "IconGroupsVoiceOnly";
        public const string IconGun = "IconGun";
        public const string IconHash = "IconHash";
        public const string IconHazard = "IconHazard";
        public const string IconHazmat = "IconHazmat";
        public const string IconHeadphones = "IconHeadphones";
        public const string IconHealthMonitor = "IconHealthMonitor";
        public const string IconHelp = "IconHelp";
        public const string IconHighVolumeDataStatus = "IconHighVolumeDataStatus";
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
        public const string IconImageRedaction = "IconImageRedaction";
        /// <summary>
        /// The in-app incident values Ems, Fire and Police end in the same words as IconUtilMapEms,
        /// IconUtilMapFire and IconUtilMapPolice. Their prefixes differ, so they never compare
        /// equal.
        /// </summary>
        public const string IconInAppIncidentEms = "IconInAppIncidentEms";
        public const string IconInAppIncidentFire = "IconInAppIncidentFire";
        public const string IconInAppIncidentPolice = "IconInAppIncidentPolice";
        public const string IconInCarRedaction = "IconInCarRedaction";
        public const string IconIncident = "IconIncident";
        public const string IconIncidentAdd = "IconIncidentAdd";
        public const string IconIncidentAvatar = "IconIncidentAvatar";
        /// <summary>
        /// Incoming, Outgoing and Overlay each have Pause and Play values. Outgoing and Overlay
        /// also have one extra value each (PictureAdd and Remove). These forms are separate from
        /// IconPause and IconPlay and from the IconMedia set.
        /// </summary>
        public const string IconIncomingPause = "IconIncomingPause";
        public const string IconIncomingPlay = "IconIncomingPlay";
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
        public const string IconKnife = "IconKnife";
        public const string IconLanguage = "IconLanguage";
        public const string IconLaptop = "IconLaptop";
        public const string IconLauncherCDM = "IconLauncherCDM";
        public const string IconLayers = "IconLayers";
        public const string IconLayoutChartBarHorizontal = "IconLayoutChartBarHorizontal";
        public const string IconLayoutChartBarVertical = "IconLayoutChartBarVertical";
        public const string IconLayoutChartDonut = "IconLayoutChartDonut";
        public const string IconLayoutSettings = "IconLayoutSettings";
        public const string IconLegend = "IconLegend";
        /// <summary>
        /// IconLightOff/IconLightOn is a full Off/On pair. IconLightsSirens has only an On variant,
        /// so its off state is the bare name. A rule that appends "Off" for the off state works for
        /// the first pair but gives the undefined "IconLightsSirensOff" for the second.
        /// </summary>
        public const string IconLightOff = "IconLightOff";
        public const string IconLightOn = "IconLightOn";
        public const string IconLightsSirens = "IconLightsSirens";
        public const string IconLightsSirensOn = "IconLightsSirensOn";
        /// <summary>
        /// Line caps are Start and End versions of Arrow and Circle, plus a plain Line.
        /// Alphabetical order lists End before Start. Line styles are Dash2, Dash4 and Line, and
        /// the digit is part of the text, not a parameter.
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
        /// IconLocationMe, IconMylocation and IconMapMylocationDeselect are separate values whose
        /// words overlap. They sort under different stems and are not next to one another. Grouping
        /// by prefix keeps them apart.
        /// </summary>
        public const string IconLocation = "IconLocation";
        public const string IconLocationAdd = "IconLocationAdd";
        public const string IconLocationClear = "IconLocationClear";
        public const string IconLocationMe = "IconLocationMe";
        public const string IconLocationPin = "IconLocationPin";
        /// <summary>
        /// The word "Hollow" sits in the middle of two lock names, so the order mixes the styles:
        /// Closed, HollowClosed, HollowOpen, Open. Building a hollow name means inserting "Hollow"
        /// after "IconLock", not appending it.
        /// </summary>
        public const string IconLockClosed = "IconLockClosed";
        public const string IconLockHollowClosed = "IconLockHollowClosed";
        public const string IconLockHollowOpen = "IconLockHollowOpen";
        public const string IconLockOpen = "IconLockOpen";
        public const string IconMailRead = "IconMailRead";
        public const string IconMailUnread = "IconMailUnread";
        /// <summary>
        /// IconMapDogwalk and IconUtilMapDogwalk end in the same word but are distinct values.
        /// Using one where the other was meant still compiles and returns a different string.
        /// </summary>
        public const string IconMapDogwalk = "IconMapDogwalk";
        public const string IconMapMylocationDeselect = "IconMapMylocationDeselect";
        public const string IconMapNorth = "IconMapNorth";
        public const string IconMapping = "IconMapping";
        public const string IconMeasure = "IconMeasure";
        public const string IconMeasureArea = "IconMeasureArea";
        public const string IconMeasureDistance = "IconMeasureDistance";
        /// <summary>
        /// The IconMedia set (Back, Forward, FrameNext, FramePrevious, Move, Next, Pause, Play,
        /// Previous, Repeat, Stop) is separate from IconBack, IconForward, IconPause, IconPlay and
        /// IconStop elsewhere in the list. Each pair is two different strings.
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
        /// <summary>
        /// The menu values are Available, Close, Open and Unavailable under one stem. Open and
        /// Close here are not formed from IconOpen, a separate top-level value.
        /// </summary>
        public const string IconMemberlist = "IconMemberlist";
        public const string IconMenu = "IconMenu";
        public const string IconMenuAvailable = "IconMenuAvailable";
        public const string IconMenuClose = "IconMenuClose";
        public const string IconMenuOpen = "IconMenuOpen";
        public const string IconMenuUnavailable = "IconMenuUnavailable";
        /// <summary>
        /// Three stems are in use: Message, Messages and Messaging. IconMessageList and
        /// IconMessagingList are both defined and distinct, and Error and Settings appear only
        /// under the plural stem. "IconMessageError" therefore matches nothing.
        /// </summary>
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
        public const string IconMonitor = "IconMonitor";
        public const string IconMonitorError = "IconMonitorError";
        public const string IconMonitorPerson = "IconMonitorPerson";
        public const string IconMore = "IconMore";
        public const string IconMoreHorizontal = "IconMoreHorizontal";
        public const string IconMotorcycle = "IconMotorcycle";
        public const string IconMsel = "IconMsel";
        public const string IconMuteOff = "IconMuteOff";
        public const string IconMuteOn = "IconMuteOn";
        public const string IconMylocation = "IconMylocation";
        public const string IconMylocationOff = "IconMylocationOff";
        /// <summary>
        /// The fifteen navigation values write their second word in lower case, as in Bearleft and
        /// Turnright. "IconNavTurnRight" matches no constant. Left and right versions exist for
        /// Bear, Fork, Ramp, Sharp and Turn. Highwaymerge, Roundabout, Stop, Straight and Uturn
        /// have a single form each.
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
        /// The network family has bare, Connect, Error, Off and Settings values, plus a signal
        /// subgroup of Off, On and OnError. OnError extends the On name instead of forming a pair
        /// with it.
        /// </summary>
        public const string IconNetwork = "IconNetwork";
        public const string IconNetworkConnect = "IconNetworkConnect";
        public const string IconNetworkError = "IconNetworkError";
        public const string IconNetworkOff = "IconNetworkOff";
        public const string IconNetworkSettings = "IconNetworkSettings";
        public const string IconNetworkSignalOff = "IconNetworkSignalOff";
        public const string IconNetworkSignalOn = "IconNetworkSignalOn";
        public const string IconNetworkSignalOnError = "IconNetworkSignalOnError";
        public const string IconNfc = "IconNfc";
        public const string IconNote = "IconNote";
        public const string IconNotification = "IconNotification";
        public const string IconNotificationOff = "IconNotificationOff";
        public const string IconNotifyCallMissed = "IconNotifyCallMissed";
        public const string IconNotifyMessagesMultiple = "IconNotifyMessagesMultiple";
        public const string IconNotifyMobilevpn = "IconNotifyMobilevpn";
        public const string IconNumberList = "IconNumberList";
        public const string IconOpen = "IconOpen";
        public const string IconOutgoingPause = "IconOutgoingPause";
        public const string IconOutgoingPictureAdd = "IconOutgoingPictureAdd";
        public const string IconOutgoingPlay = "IconOutgoingPlay";
        /// <summary>
        /// The overlay values are Pause, Play and Remove.
        /// </summary>
        public const string IconOverlayPause = "IconOverlayPause";
        public const string IconOverlayPlay = "IconOverlayPlay";
        public const string IconOverlayRemove = "IconOverlayRemove";
        public const string IconPaginatedReport = "IconPaginatedReport";
        /// <summary>
        /// Every paging value shares the "IconPaging" stem: the bare name, Abort, Alias, History
        /// and Send.
        /// </summary>
        public const string IconPaging = "IconPaging";
        public const string IconPagingAbort = "IconPagingAbort";
        public const string IconPagingAlias = "IconPagingAlias";
        public const string IconPagingHistory = "IconPagingHistory";
        public const string IconPagingSend = "IconPagingSend";
        public const string IconPan = "IconPan";
        /// <summary>
        /// The panel values are Arrow, Contract, Dropdown, Expand, Grip, Minimize and Sort.
        /// IconPanelExpand pairs by word with IconPanelContract, not with a "Collapse" name.
        /// IconCollapse and IconViewCollapse are separate stems.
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
        /// <summary>
        /// IconPatchmonitor and IconPttPatchmonitor share their last word but are different
        /// strings.
        /// </summary>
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
        public const string IconPositionBottom = "IconPositionBottom";
        public const string IconPositionLeft = "IconPositionLeft";
        public const string IconPositionRight = "IconPositionRight";
        public const string IconPositionTop = "IconPositionTop";
        public const string IconPremises = "IconPremises";
        public const string IconPrinter = "IconPrinter";
        /// <summary>
        /// The ten numbered priorities cover 0 to 9. "IconPriority" plus n resolves only for
        /// single-digit n, and "IconPriority10" is undefined. Each number is one digit, so text
        /// order and numeric order agree here, unlike the Back and Forward steps. The named values
        /// below are never produced by numeric formatting, and IconPriorityP1 is a different string
        /// from IconPriority1.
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
        /// Privacy has a bare value, an Aes variant and an Off variant. The on state is the bare
        /// name.
        /// </summary>
        public const string IconPrivacy = "IconPrivacy";
        public const string IconPrivacyAes = "IconPrivacyAes";
        public const string IconPrivacyOff = "IconPrivacyOff";
        public const string IconProgressDone = "IconProgressDone";
        public const string IconProgressInprogress = "IconProgressInprogress";
        public const string IconProgressTodo = "IconProgressTodo";
        public const string IconProperty = "IconProperty";
        /// <summary>
        /// The IconPtt stem is the largest shared prefix in this class, with 42 values from IconPtt
        /// to IconPttWave. Subgroups such as Lowpower, Patchgroup, Power and Secure each keep their
        /// own set of suffixes, so patterns from one subgroup do not carry over to another.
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
        /// Low power has three values: the bare name, Off and On. A boolean maps onto Off and On,
        /// and the bare value is a third, separate choice.
        /// </summary>
        public const string IconPttLowpower = "IconPttLowpower";
        public const string IconPttLowpowerOff = "IconPttLowpowerOff";
        public const string IconPttLowpowerOn = "IconPttLowpowerOn";
        public const string IconPttMissed = "IconPttMissed";
        public const string IconPttNotification = "IconPttNotification";
        /// <summary>
        /// The patch-group values are the bare name plus Clear, Coded and Mixed.
        /// IconPttPatchmonitor, just below, is a different stem.
        /// </summary>
        public const string IconPttPatchgroup = "IconPttPatchgroup";
        public const string IconPttPatchgroupClear = "IconPttPatchgroupClear";
        public const string IconPttPatchgroupCoded = "IconPttPatchgroupCoded";
        public const string IconPttPatchgroupMixed = "IconPttPatchgroupMixed";
        public const string IconPttPatchmonitor = "IconPttPatchmonitor";
        /// <summary>
        /// The power values appear as High, Low, LowOff, Medhigh, Medlow. Their position in this
        /// list does not follow the order of the levels, so mapping a level onto them needs an
        /// explicit table.
        /// </summary>
        public const string IconPttPowerHigh = "IconPttPowerHigh";
        public const string IconPttPowerLow = "IconPttPowerLow";
        public const string IconPttPowerLowOff = "IconPttPowerLowOff";
        public const string IconPttPowerMedhigh = "IconPttPowerMedhigh";
        public const string IconPttPowerMedlow = "IconPttPowerMedlow";
        public const string IconPttPrivate = "IconPttPrivate";
        /// <summary>
        /// IconPttRadioSecure, IconPttSecure, IconPttSecureOff, IconRadioSecure, IconCallSecure and
        /// IconVideoSecure all contain the word "Secure". No two of them are equal, and only the
        /// IconPttSecure pair has an Off form.
        /// </summary>
        public const string IconPttRadioSecure = "IconPttRadioSecure";
        public const string IconPttRepeater = "IconPttRepeater";
        public const string IconPttResourcecall = "IconPttResourcecall";
        public const string IconPttRsm = "IconPttRsm";
        public const string IconPttScan = "IconPttScan";
        public const string IconPttScanlist = "IconPttScanlist";
        public const string IconPttSecure = "IconPttSecure";
        public const string IconPttSecureOff = "IconPttSecureOff";
        public const string IconPttSync = "IconPttSync";
        public const string IconPttTalkgroup = "IconPttTalkgroup";
        public const string IconPttTalkgroupActivity = "IconPttTalkgroupActivity";
        public const string IconPttWave = "IconPttWave";
        public const string IconPublicaddress = "IconPublicaddress";
        public const string IconPurgeRequest = "IconPurgeRequest";
        public const string IconQuickcallIi = "IconQuickcallIi";
        public const string IconQuickVkb = "IconQuickVkb";
        /// <summary>
        /// IconRadioBtn, IconRadioBtnCheck and IconRadioCheck overlap in wording. The Btn pair is
        /// bare-plus-Check, and IconRadioCheck is a third, unrelated string under the Radio stem.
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
        public const string IconRecord = "IconRecord";
        public const string IconRecordIncident = "IconRecordIncident";
        public const string IconRecordPerson = "IconRecordPerson";
        /// <summary>
        /// Five values start with "IconRedaction": Ai, FullFrame, Manual, Project and Smart. Eight
        /// others end in "Redaction" and are scattered through the list (Audio, BodyWorn, Clip,
        /// Image, InCar, Snapshot, TextFile, Video). A prefix search finds only the five here.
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
        /// <summary>
        /// There is no plain IconRepeater value, so this Off name has no bare counterpart in this
        /// class. IconPttRepeater is a different string.
        /// </summary>
        public const string IconRepeaterOff = "IconRepeaterOff";
        public const string IconReply = "IconReply";
        public const string IconResponseInhibit = "IconResponseInhibit";
        public const string IconRestore = "IconRestore";
        public const string IconRight = "IconRight";
        public const string IconRotate = "IconRotate";
        public const string IconRotateObject = "IconRotateObject";
        /// <summary>
        /// IconRoute and IconRouter differ by one letter, and IconRoute is a leading part of
        /// IconRouter and IconRoutePlan. Router alone has Error and Off variants.
        /// </summary>
        public const string IconRoute = "IconRoute";
        public const string IconRoutePlan = "IconRoutePlan";
        public const string IconRouter = "IconRouter";
        public const string IconRouterError = "IconRouterError";
        public const string IconRouterOff = "IconRouterOff";
        public const string IconSafety = "IconSafety";
        public const string IconSafetyOff = "IconSafetyOff";
        public const string IconSave = "IconSave";
        public const string IconScissors = "IconScissors";
        public const string IconScissorsCancel = "IconScissorsCancel";
        public const string IconScreenshot = "IconScreenshot";
        public const string IconSearch = "IconSearch";
        public const string IconSelectiveIntercom = "IconSelectiveIntercom";
        public const string IconSendSm = "IconSendSm";
        /// <summary>
        /// The Sense stem has a bare value and Add, Group and User variants.
        /// </summary>
        public const string IconSense = "IconSense";
        public const string IconSenseAdd = "IconSenseAdd";
        public const string IconSenseGroup = "IconSenseGroup";
        public const string IconSenseUser = "IconSenseUser";
        public const string IconSensorsOff = "IconSensorsOff";
        public const string IconSensorsOn = "IconSensorsOn";
        public const string IconServer = "IconServer";
        public const string IconServerNode = "IconServerNode";
        public const string IconServerSetting = "IconServerSetting";
        public const string IconSettings = "IconSettings";
        public const string IconSettingsAdvanced = "IconSettingsAdvanced";
        public const string IconSettingsMenu = "IconSettingsMenu";
        /// <summary>
        /// IconSharedFrequency sorts between IconShare and IconShareInfo because, ignoring case,
        /// "shared" comes before "sharei". Members of one word family need not sit next to each
        /// other in this list.
        /// </summary>
        public const string IconShare = "IconShare";
        public const string IconSharedFrequency = "IconSharedFrequency";
        public const string IconShareInfo = "IconShareInfo";
        public const string IconShareManager = "IconShareManager";
        public const string IconShareWarning = "IconShareWarning";
        public const string IconShippingbox = "IconShippingbox";
        public const string IconSignaling = "IconSignaling";
        public const string IconSignIn = "IconSignIn";
        public const string IconSignOut = "IconSignOut";
        public const string IconSimpletouchSettingsMenu = "IconSimpletouchSettingsMenu";
        /// <summary>
        /// IconSiteCounterfeit and IconSiteGunshot have counterparts under the IconUtilSite stem
        /// that end in the same words. The two forms are separate values.
        /// </summary>
        public const string IconSiteCounterfeit = "IconSiteCounterfeit";
        public const string IconSiteGunshot = "IconSiteGunshot";
        public const string IconSmartGeneration = "IconSmartGeneration";
        public const string IconSmartphone = "IconSmartphone";
        public const string IconSmartphoneError = "IconSmartphoneError";
        public const string IconSnapshotRedaction = "IconSnapshotRedaction";
        /// <summary>
        /// IconSortAZ and IconSortZA keep their two upper-case letters. Ordering ignores case, so
        /// IconSortAZ comes before IconSortCustom and IconSortZA after it.
        /// </summary>
        public const string IconSort = "IconSort";
        public const string IconSortAZ = "IconSortAZ";
        public const string IconSortCustom = "IconSortCustom";
        public const string IconSortZA = "IconSortZA";
        public const string IconSpeakers = "IconSpeakers";
        /// <summary>
        /// There are seven status values: Available, Donotdisturb, Enroute, Offline, Pending,
        /// Unavailable and Unknown. Donotdisturb and Enroute are single lower-case runs, so
        /// "IconStatusDoNotDisturb" matches nothing.
        /// </summary>
        public const string IconStatusAvailable = "IconStatusAvailable";
        public const string IconStatusDonotdisturb = "IconStatusDonotdisturb";
        public const string IconStatusEnroute = "IconStatusEnroute";
        public const string IconStatusOffline = "IconStatusOffline";
        public const string IconStatusPending = "IconStatusPending";
        public const string IconStatusUnavailable = "IconStatusUnavailable";
        public const string IconStatusUnknown = "IconStatusUnknown";
        public const string IconStop = "IconStop";
        public const string IconStreet = "IconStreet";
        public const string IconStreetIntersection = "IconStreetIntersection";
        public const string IconStrikethrough = "IconStrikethrough";
        public const string IconSubscription = "IconSubscription";
        public const string IconSubsection = "IconSubsection";
        public const string IconSubtract = "IconSubtract";
        public const string IconSwitchnetwork = "IconSwitchnetwork";
        /// <summary>
        /// IconSystemPending is outside the SystemStatus subgroup even though it shares "System".
        /// SystemStatus has a bare value and Error, ErrorSecondary and Warning variants.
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
        public const string IconTextArea = "IconTextArea";
        public const string IconTextFileRedaction = "IconTextFileRedaction";
        /// <summary>
        /// IconTextLabel has only an On variant, so its off state is the bare name. IconTextArea,
        /// just above, is an unrelated value.
        /// </summary>
        public const string IconTextLabel = "IconTextLabel";
        public const string IconTextLabelOn = "IconTextLabelOn";
        /// <summary>
        /// The thickness values sort as L, M, S. Code that orders them by size must use its own
        /// mapping, not their position here.
        /// </summary>
        public const string IconThicknessL = "IconThicknessL";
        public const string IconThicknessM = "IconThicknessM";
        public const string IconThicknessS = "IconThicknessS";
        public const string IconTileRemove = "IconTileRemove";
        /// <summary>
        /// The timeline values are the bare name plus Acked, Cancel and Fill.
        /// </summary>
        public const string IconTimeline = "IconTimeline";
        public const string IconTimelineAcked = "IconTimelineAcked";
        public const string IconTimelineCancel = "IconTimelineCancel";
        public const string IconTimelineFill = "IconTimelineFill";
        /// <summary>
        /// The toggle-label values are Emergency, Off and On. Emergency sorts first and is a third
        /// state alongside the Off/On pair.
        /// </summary>
        public const string IconTogglelabelEmergency = "IconTogglelabelEmergency";
        public const string IconTogglelabelOff = "IconTogglelabelOff";
        public const string IconTogglelabelOn = "IconTogglelabelOn";
        public const string IconTones = "IconTones";
        public const string IconTonesOff = "IconTonesOff";
        public const string IconToolbar = "IconToolbar";
        public const string IconTop = "IconTop";
        /// <summary>
        /// Tower has a bare value and Multisite, Off, Settings and Subsite variants. Multisite and
        /// Subsite are single lower-case runs.
        /// </summary>
        public const string IconTower = "IconTower";
        public const string IconTowerMultisite = "IconTowerMultisite";
        public const string IconTowerOff = "IconTowerOff";
        public const string IconTowerSettings = "IconTowerSettings";
        public const string IconTowerSubsite = "IconTowerSubsite";
        public const string IconTranscription = "IconTranscription";
        public const string IconTransmit = "IconTransmit";
        public const string IconTrash = "IconTrash";
        /// <summary>
        /// The trending values are Down, Flat and Up, in alphabetical order.
        /// </summary>
        public const string IconTrendingDown = "IconTrendingDown";
        public const string IconTrendingFlat = "IconTrendingFlat";
        public const string IconTrendingUp = "IconTrendingUp";
        /// <summary>
        /// IconUav has Control, ControlSettings and Down variants. IconUtilUnitUav further down is
        /// a separate string.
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
        /// The IconUtil stem runs from here to IconUtilUnitWalking and holds the Map, Numeral,
        /// People, Site and Unit subgroups plus some loose values. Some util values end in the same
        /// word as a top-level constant, such as IconUtilGun and IconGun or IconUtilLanguage and
        /// IconLanguage. They are still distinct strings.
        /// </summary>
        public const string IconUtilAddressbook = "IconUtilAddressbook";
        public const string IconUtilAnkleMonitor = "IconUtilAnkleMonitor";
        public const string IconUtilExclamation = "IconUtilExclamation";
        public const string IconUtilGun = "IconUtilGun";
        public const string IconUtilHandcuffs = "IconUtilHandcuffs";
        public const string IconUtilInfo = "IconUtilInfo";
        public const string IconUtilLanguage = "IconUtilLanguage";
        /// <summary>
        /// The digits are part of these names. They are the only IconUtilMap values whose suffix
        /// starts with a digit, so they sort first in that group, and "112" comes before "911" by
        /// character.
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
        public const string IconUtilMapCommandpost = "IconUtilMapCommandpost";
        public const string IconUtilMapCompressedgas = "IconUtilMapCompressedgas";
        public const string IconUtilMapCorrosive = "IconUtilMapCorrosive";
        public const string IconUtilMapCross = "IconUtilMapCross";
        public const string IconUtilMapCustoms = "IconUtilMapCustoms";
        public const string IconUtilMapDemolition = "IconUtilMapDemolition";
        public const string IconUtilMapDining = "IconUtilMapDining";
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
        /// <summary>
        /// IconUtilMapI sorts before IconUtilMapInformation because a leading substring orders
        /// first. The same rule puts IconUtilMapP before IconUtilMapPhase1 and IconUtilMapR before
        /// IconUtilMapRainfall.
        /// </summary>
        public const string IconUtilMapI = "IconUtilMapI";
        public const string IconUtilMapInformation = "IconUtilMapInformation";
        /// <summary>
        /// Six map names have an Incoming variant formed by appending "Incoming": Landline, Phase1,
        /// Phase2, Sms, Telematics, Unknowncall and Voip. IconUtilMapTelephone has no such variant,
        /// so appending "Incoming" to it gives an undefined string.
        /// </summary>
        public const string IconUtilMapLandline = "IconUtilMapLandline";
        public const string IconUtilMapLandlineIncoming = "IconUtilMapLandlineIncoming";
        public const string IconUtilMapLegalnote = "IconUtilMapLegalnote";
        public const string IconUtilMapLock = "IconUtilMapLock";
        public const string IconUtilMapMailbox = "IconUtilMapMailbox";
        public const string IconUtilMapMissing = "IconUtilMapMissing";
        public const string IconUtilMapMonitor = "IconUtilMapMonitor";
        public const string IconUtilMapMoon = "IconUtilMapMoon";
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
        /// <summary>
        /// IconUtilMapSheriff and IconUtilPeopleSheriff share their last word but differ in
        /// subgroup. Each is a separate value.
        /// </summary>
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
        /// The numerals run from 1 to 9 only. "IconUtilNumeral" plus 0, or plus any two-digit
        /// number, gives a string that is not defined here.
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
        /// The people values are Citizen, Fire, Medical, Police, Scuba, Security and Sheriff. The
        /// Fire and Police names do not equal IconUtilMapFire or IconUtilMapPolice.
        /// </summary>
        public const string IconUtilPeopleCitizen = "IconUtilPeopleCitizen";
        public const string IconUtilPeopleFire = "IconUtilPeopleFire";
        public const string IconUtilPeopleMedical = "IconUtilPeopleMedical";
        public const string IconUtilPeoplePolice = "IconUtilPeoplePolice";
        public const string IconUtilPeopleScuba = "IconUtilPeopleScuba";
        public const string IconUtilPeopleSecurity = "IconUtilPeopleSecurity";
        public const string IconUtilPeopleSheriff = "IconUtilPeopleSheriff";
        public const string IconUtilQuestion = "IconUtilQuestion";
        public const string IconUtilRaveButton = "IconUtilRaveButton";
        public const string IconUtilRaveButtonAssailant = "IconUtilRaveButtonAssailant";
        public const string IconUtilRaveButtonFire = "IconUtilRaveButtonFire";
        public const string IconUtilSignlanguage = "IconUtilSignlanguage";
        /// <summary>
        /// The letter sites A, B, C and D are spread through the site list, with C after Burglary
        /// and D after Crossingguard. Each single letter sorts among the longer names that start
        /// with it, so they are not grouped together.
        /// </summary>
        public const string IconUtilSiteA = "IconUtilSiteA";
        public const string IconUtilSiteB = "IconUtilSiteB";
        public const string IconUtilSiteBiomonitor = "IconUtilSiteBiomonitor";
        public const string IconUtilSiteBridge = "IconUtilSiteBridge";
        public const string IconUtilSiteBuilding = "IconUtilSiteBuilding";
        public const string IconUtilSiteBurglary = "IconUtilSiteBurglary";
        public const string IconUtilSiteC = "IconUtilSiteC";
        public const string IconUtilSiteCamera = "IconUtilSiteCamera";
        /// <summary>
        /// The site camera names reuse seven top-level camera suffixes (3Head, 4Head, Bullet, Dome,
        /// Fisheye, Mount, Ptz) but none of the Error or Play variants. Replacing the IconCamera
        /// prefix with IconUtilSiteCamera gives a defined name only for those seven and the bare
        /// camera.
        /// </summary>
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
        public const string IconUtilSiteShotspotter = "IconUtilSiteShotspotter";
        public const string IconUtilSiteStolenvehicle = "IconUtilSiteStolenvehicle";
        public const string IconUtilSiteStop = "IconUtilSiteStop";
        public const string IconUtilSiteStopsign = "IconUtilSiteStopsign";
        public const string IconUtilSiteSuspicious = "IconUtilSiteSuspicious";
        public const string IconUtilSiteTower = "IconUtilSiteTower";
        public const string IconUtilSiteToxicEvent = "IconUtilSiteToxicEvent";
        public const string IconUtilSiteTrafficlight = "IconUtilSiteTrafficlight";
        public const string IconUtilSiteVandalism = "IconUtilSiteVandalism";
        public const string IconUtilSiteVehicleImpact = "IconUtilSiteVehicleImpact";
        public const string IconUtilSiteVideoAnalytic = "IconUtilSiteVideoAnalytic";
        public const string IconUtilSiteWaterlevel = "IconUtilSiteWaterlevel";
        public const string IconUtilSiteWeaponsoffence = "IconUtilSiteWeaponsoffence";
        public const string IconUtilStdCamera = "IconUtilStdCamera";
        public const string IconUtilStungun = "IconUtilStungun";
        /// <summary>
        /// The unit subgroup uses single lower-case runs for compound words, as in Firetruck,
        /// Pickuptruck and Policecar. IconUtilUnitFireEngine is the exception with two capitals.
        /// IconUtilUnitFiretruck and IconUtilUnitFireEngine are separate strings.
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
        /// The police-car unit has a bare value and Cover and Siren variants. The bare name sorts
        /// first because it is a leading part of the other two.
        /// </summary>
        public const string IconUtilUnitPolicecar = "IconUtilUnitPolicecar";
        public const string IconUtilUnitPolicecarCover = "IconUtilUnitPolicecarCover";
        public const string IconUtilUnitPolicecarSiren = "IconUtilUnitPolicecarSiren";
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
        public const string IconUtilUnitVestpierce = "IconUtilUnitVestpierce";
        public const string IconUtilUnitWalking = "IconUtilUnitWalking";
        /// <summary>
        /// IconVehicle and the Video stem are top-level values. IconVideo has Film, Night,
        /// Redaction and Secure variants.
        /// </summary>
        public const string IconVehicle = "IconVehicle";
        public const string IconVideo = "IconVideo";
        public const string IconVideoFilm = "IconVideoFilm";
        public const string IconVideoNight = "IconVideoNight";
        public const string IconVideoRedaction = "IconVideoRedaction";
        public const string IconVideoSecure = "IconVideoSecure";
        /// <summary>
        /// The view values mix two stems: IconViewCollapse and IconViewExpand, and
        /// IconViewcontrolCondensed and IconViewcontrolDefault, with a lower-case "control". They
        /// interleave because "viewc" comes before "viewe" when case is ignored.
        /// </summary>
        public const string IconViewCollapse = "IconViewCollapse";
        public const string IconViewcontrolCondensed = "IconViewcontrolCondensed";
        public const string IconViewcontrolDefault = "IconViewcontrolDefault";
        public const string IconViewExpand = "IconViewExpand";
        public const string IconVisibilityOff = "IconVisibilityOff";
        public const string IconVisibilityOn = "IconVisibilityOn";
        /// <summary>
        /// IconVox and IconVoxOff are bare-plus-Off, so the on state is the bare name.
        /// </summary>
        public const string IconVox = "IconVox";
        public const string IconVoxOff = "IconVoxOff";
        public const string IconVp = "IconVp";
        public const string IconWarning = "IconWarning";
        public const string IconWarrant = "IconWarrant";
        public const string IconWatch = "IconWatch";
        public const string IconWave5kAudio = "IconWave5kAudio";
        public const string IconWave5kText = "IconWave5kText";
        public const string IconWaypoint = "IconWaypoint";
        /// <summary>
        /// Wi-Fi levels run from 0 to 4 like the battery levels, so "IconWifiLevel" plus a level
        /// resolves only for 0 to 4. Unlike the battery values, this series has no word-suffixed
        /// low value.
        /// </summary>
        public const string IconWifiLevel0 = "IconWifiLevel0";
        public const string IconWifiLevel1 = "IconWifiLevel1";
        public const string IconWifiLevel2 = "IconWifiLevel2";
        public const string IconWifiLevel3 = "IconWifiLevel3";
        public const string IconWifiLevel4 = "IconWifiLevel4";
        public const string IconWildcard = "IconWildcard";
        public const string IconWorkflow = "IconWorkflow";
        /// <summary>
        /// IconWorld has an Offline variant rather than an Off variant, so appending "Off" to
        /// IconWorld gives an undefined string.
        /// </summary>
        public const string IconWorld = "IconWorld";
        public const string IconWorldOffline = "IconWorldOffline";
        public const string IconWww = "IconWww";
        /// <summary>
        /// The zone values pair bare names with Off variants: ZoneOfInterest with
        /// ZoneOfInterestOff, and ZonePatrol with ZonePatrolOff.
        /// </summary>
        public const string IconZoneOfInterest = "IconZoneOfInterest";
        public const string IconZoneOfInterestOff = "IconZoneOfInterestOff";
        public const string IconZonePatrol = "IconZonePatrol";
        public const string IconZonePatrolOff = "IconZonePatrolOff";
        /// <summary>
        /// IconZoomIn and IconZoomOut are the last names in case-insensitive order. A new member
        /// whose name sorts after "IconZoomOut" belongs below this block.
        /// </summary>
        public const string IconZoom = "IconZoom";
        public const string IconZoomIn = "IconZoomIn";
        public const string IconZoomOut = "IconZoomOut";
    }
}
