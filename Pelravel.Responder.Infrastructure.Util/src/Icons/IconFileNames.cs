/*
 * Gives each icon image a compile-time string constant whose value is the image's file name stem,
 * and no value carries an extension. The class holds no state, has no methods and needs no call
 * order, so any member can be read at any point. Most values follow one mapping from the constant
 * name: drop the leading Icon, split at each capital, lower-case the words, join them with
 * underscores and prefix ic_, or util_ for names starting IconUtil. Capitals, digits, hyphens and
 * a plus sign break that mapping in places. A value therefore has to be read from its constant and
 * cannot be rebuilt from the name.
 */
namespace Pelravel.Responder.Infrastructure.Util.Icons;

/// <summary>
/// A static class cannot be instantiated, and every member here is const rather than static
/// readonly. A member may therefore appear as a switch case label or an attribute argument. Its
/// text is also compiled into each caller at build time. Editing a value here changes nothing in
/// another assembly until that assembly is rebuilt too. Entries run in case-insensitive
/// alphabetical order of constant name, so a new constant goes where its name sorts.
/// </summary>
public static class IconFileNames
{
    /// <summary>
    /// Sits first because in that order the digits 2 and 3 come before any letter, so a new name
    /// starting with a digit would join these two. The value shows the usual mapping in its
    /// shortest form: drop Icon, lower-case the rest and add ic_, so 2D becomes ic_2d.
    /// </summary>
    public const string Icon2D = "ic_2d";
    public const string Icon3D = "ic_3d";
    /// <summary>
    /// An acronym written with one capital, like Psap, is treated as an ordinary word.
    /// AbandonedPsap splits at each capital into abandoned and psap, which are joined by an
    /// underscore and lower-cased, giving ic_abandoned_psap. Acronyms written in full capitals
    /// elsewhere keep those capitals in their values instead.
    /// </summary>
    public const string IconAbandonedPsap = "ic_abandoned_psap";
    /// <summary>
    /// A word run with no inner capital, such as Activitylog, stays one token in the value:
    /// ic_activitylog, with no underscore. The only sign of where a value splits words is a capital
    /// letter in the constant name, and the same holds for Actualsize below and many later entries.
    /// </summary>
    public const string IconActivitylog = "ic_activitylog";
    public const string IconActualsize = "ic_actualsize";
    /// <summary>
    /// IconAdd, IconAddRemove, IconAddTask and IconAddToQueue each name a separate file. The longer
    /// values are not the short one with a suffix added at run time. Their order follows the text
    /// after the shared Add: an empty rest comes first, then addremove, addtask and addtoqueue,
    /// since a precedes o.
    /// </summary>
    public const string IconAdd = "ic_add";
    public const string IconAddRemove = "ic_add_remove";
    public const string IconAddTask = "ic_add_task";
    public const string IconAddToQueue = "ic_add_to_queue";
    /// <summary>
    /// One of the few values without the ic_ prefix: it is agency_badge_blank, not
    /// ic_agency_badge_blank. Code that forms a file name by putting ic_ before a tail would miss
    /// this file. The neighbouring IconAgencyBuilding does carry the prefix, so the prefix cannot
    /// be inferred from a constant's group.
    /// </summary>
    public const string IconAgencyBadgeBlank = "agency_badge_blank";
    public const string IconAgencyBuilding = "ic_agency_building";
    public const string IconAiChat = "ic_ai_chat";
    public const string IconAiCopy = "ic_ai_copy";
    public const string IconAiCopyBack = "ic_ai_copy_back";
    public const string IconAiFolder = "ic_ai_folder";
    public const string IconAiHome = "ic_ai_home";
    public const string IconAiSearch = "ic_ai_search";
    public const string IconAlertInline = "ic_alert_inline";
    public const string IconAll = "ic_all";
    public const string IconAlphanumericInput = "ic_alphanumeric_input";
    public const string IconAppearanceSearch = "ic_appearance_search";
    public const string IconAppService = "ic_app_service";
    public const string IconAppServiceCancel = "ic_app_service_cancel";
    public const string IconAppServicePending = "ic_app_service_pending";
    public const string IconArchive = "ic_archive";
    public const string IconArrowDown = "ic_arrow_down";
    public const string IconArrowLeft = "ic_arrow_left";
    public const string IconArrowRight = "ic_arrow_right";
    public const string IconArrowSort = "ic_arrow_sort";
    public const string IconArrowSortUp = "ic_arrow_sort_up";
    public const string IconArrowUp = "ic_arrow_up";
    public const string IconAssist = "ic_assist";
    public const string IconAssociation = "ic_association";
    public const string IconAsterisk = "ic_asterisk";
    public const string IconAsteriskStandard = "ic_asterisk_standard";
    public const string IconAttachFile = "ic_attach_file";
    public const string IconAttachment = "ic_attachment";
    public const string IconAttachmentLocation = "ic_attachment_location";
    public const string IconAttachmentPicture = "ic_attachment_picture";
    public const string IconAttachmentVideo = "ic_attachment_video";
    public const string IconAttachmentVoicenote = "ic_attachment_voicenote";
    /// <summary>
    /// Paired states are stored as two whole file names: here ic_audio_bluetooth and
    /// ic_audio_bluetooth_off, with the plain value serving as the on state. Many pairs in the list
    /// have this shape. Some spell both states out instead, as IconFavoriteOn and IconFavoriteOff
    /// or IconMuteOn and IconMuteOff do, so the plain value is not a dependable on state across the
    /// list.
    /// </summary>
    public const string IconAudioBluetooth = "ic_audio_bluetooth";
    public const string IconAudioBluetoothOff = "ic_audio_bluetooth_off";
    public const string IconAudioControl = "ic_audio_control";
    public const string IconAudioDeafen = "ic_audio_deafen";
    public const string IconAudioDeafenOff = "ic_audio_deafen_off";
    public const string IconAudioDropdown = "ic_audio_dropdown";
    /// <summary>
    /// The value keeps HAC in capitals, ic_audio_HAC. C# string equality is ordinal and
    /// case-sensitive, so a comparison against ic_audio_hac would not match. The constant name
    /// keeps the capitals too.
    /// </summary>
    public const string IconAudioHAC = "ic_audio_HAC";
    public const string IconAudioHandset = "ic_audio_handset";
    public const string IconAudioHandsetSpeaker = "ic_audio_handset_speaker";
    public const string IconAudioHeadset = "ic_audio_headset";
    public const string IconAudioRedaction = "ic_audio_redaction";
    public const string IconAudioSettings = "ic_audio_settings";
    public const string IconAudioSmartphone = "ic_audio_smartphone";
    public const string IconAudioSpeaker = "ic_audio_speaker";
    /// <summary>
    /// The three numbered mute values sit in text order, 10 then 1 then 5, because names compare
    /// character by character. After the shared AudioSpeaker1, the digit 0 sorts before the letter
    /// M. Each number lands in the value between underscores, as in ic_audio_speaker_10_mute, so
    /// here the digits form separate words.
    /// </summary>
    public const string IconAudioSpeaker10Mute = "ic_audio_speaker_10_mute";
    public const string IconAudioSpeaker1Mute = "ic_audio_speaker_1_mute";
    public const string IconAudioSpeaker5Mute = "ic_audio_speaker_5_mute";
    public const string IconAudioSpeakerHighOff = "ic_audio_speaker_high_off";
    /// <summary>
    /// The remaining speaker values, HighOff, Low, Mid, Mute, Null, Off and On, appear in
    /// alphabetical order of their tails, not in order of loudness. Their place in the list says
    /// nothing about level. IconAudioSpeakerHighOff yields ic_audio_speaker_high_off.
    /// </summary>
    public const string IconAudioSpeakerLow = "ic_audio_speaker_low";
    public const string IconAudioSpeakerMid = "ic_audio_speaker_mid";
    public const string IconAudioSpeakerMute = "ic_audio_speaker_mute";
    public const string IconAudioSpeakerNull = "ic_audio_speaker_null";
    public const string IconAudioSpeakerOff = "ic_audio_speaker_off";
    public const string IconAudioSpeakerOn = "ic_audio_speaker_on";
    public const string IconAutoswitchnetwork = "ic_autoswitchnetwork";
    public const string IconAutoswitchnetworkDisabled = "ic_autoswitchnetwork_disabled";
    public const string IconAuxCable = "ic_aux_cable";
    public const string IconAvatar = "ic_avatar";
    /// <summary>
    /// IconAVLAvailable and IconAVLUnavailable keep AVL in capitals in their values, as in
    /// ic_AVL_available. They sort after IconAvatar because the order ignores case, and avl follows
    /// ava.
    /// </summary>
    public const string IconAVLAvailable = "ic_AVL_available";
    public const string IconAVLUnavailable = "ic_AVL_unavailable";
    public const string IconBack = "ic_back";
    /// <summary>
    /// Back10, Back30 and Back5 are ordered as text, so 5 comes after 30, and a new Back15 would
    /// belong between Back10 and Back30. Each value puts its number after an underscore, turning
    /// IconBack30 into ic_back_30. IconBackspace follows them because after back a digit sorts
    /// before s.
    /// </summary>
    public const string IconBack10 = "ic_back_10";
    public const string IconBack30 = "ic_back_30";
    public const string IconBack5 = "ic_back_5";
    public const string IconBackspace = "ic_backspace";
    public const string IconBadgeNew = "ic_badge_new";
    public const string IconBaseIntercom = "ic_base_intercom";
    /// <summary>
    /// A single trailing capital, as in BaseMainA, becomes its own word: ic_base_main_a. A digit
    /// after it adds one more underscore, so IconBaseMainA1 maps to ic_base_main_a_1 rather than
    /// ic_base_main_a1. The S pair has the same shape.
    /// </summary>
    public const string IconBaseMainA = "ic_base_main_a";
    public const string IconBaseMainA1 = "ic_base_main_a_1";
    public const string IconBaseMainS = "ic_base_main_s";
    public const string IconBaseMainS1 = "ic_base_main_s_1";
    public const string IconBasicComponent = "ic_basic component";
    /// <summary>
    /// The battery series holds the digits 0 through 4 as separate values, ic_battery_0 to
    /// ic_battery_4, and IconBatteryLow is a sixth, distinct file. Code that picks a battery
    /// constant from a number has digit constants here for 0 to 4 only. The underscore before the
    /// digit matches IconDpad2 and IconPriority7 but not the joined digit in util_map_phase1.
    /// </summary>
    public const string IconBattery0 = "ic_battery_0";
    public const string IconBattery1 = "ic_battery_1";
    public const string IconBattery2 = "ic_battery_2";
    public const string IconBattery3 = "ic_battery_3";
    public const string IconBattery4 = "ic_battery_4";
    public const string IconBatteryLow = "ic_battery_low";
    public const string IconBicycle = "ic_bicycle";
    public const string IconBlockQuote = "ic_block_quote";
    public const string IconBoat = "ic_boat";
    public const string IconBodyWornRedaction = "ic_body_worn_redaction";
    public const string IconBold = "ic_bold";
    public const string IconBooking = "ic_booking";
    public const string IconBookmark = "ic_bookmark";
    public const string IconBookmarkAddMark = "ic_bookmark_add_mark";
    public const string IconBookmarkNext = "ic_bookmark_next";
    public const string IconBookmarkPrevious = "ic_bookmark_previous";
    public const string IconBookmarkRemoveMark = "ic_bookmark_remove_mark";
    public const string IconBrakeAlert = "ic_brake_alert";
    public const string IconBrightness = "ic_brightness";
    public const string IconBulletList = "ic_bullet_list";
    public const string IconBus = "ic_bus";
    public const string IconCalendar = "ic_calendar";
    /// <summary>
    /// Call values share ic_call_ and run through IconCallTransfer. Each direction comes in two
    /// forms, plain and with _phone: IconCallIncoming and IconCallIncomingPhone give
    /// ic_call_incoming and ic_call_incoming_phone, two separate files. Outgoing pairs the same
    /// way.
    /// </summary>
    public const string IconCall = "ic_call";
    public const string IconCallEnd = "ic_call_end";
    public const string IconCallError = "ic_call_error";
    /// <summary>
    /// Highpriority is written as one lower-case run in the name, so the value keeps it whole:
    /// ic_call_highpriority. Compare IconPriorityHigh, whose words come in the other order and
    /// split apart, giving ic_priority_high. The two constants are unrelated strings.
    /// </summary>
    public const string IconCallHighpriority = "ic_call_highpriority";
    public const string IconCallHold = "ic_call_hold";
    public const string IconCallIncoming = "ic_call_incoming";
    public const string IconCallIncomingPhone = "ic_call_incoming_phone";
    public const string IconCallOutgoing = "ic_call_outgoing";
    public const string IconCallOutgoingPhone = "ic_call_outgoing_phone";
    public const string IconCallPending = "ic_call_pending";
    public const string IconCallReleased = "ic_call_released";
    public const string IconCallRinging = "ic_call_ringing";
    /// <summary>
    /// The rtt values nest, and each longer value starts with a shorter one:
    /// ic_call_rtt_tty_release extends ic_call_rtt_tty, which extends ic_call_rtt. Sorting puts
    /// ic_call_rtt_released before ic_call_rtt_tty because, after the shared ic_call_rtt_, r comes
    /// before t.
    /// </summary>
    public const string IconCallRtt = "ic_call_rtt";
    public const string IconCallRttReleased = "ic_call_rtt_released";
    public const string IconCallRttTty = "ic_call_rtt_tty";
    public const string IconCallRttTtyRelease = "ic_call_rtt_tty_release";
    public const string IconCallSecure = "ic_call_secure";
    public const string IconCallTransfer = "ic_call_transfer";
    public const string IconCamera = "ic_camera";
    /// <summary>
    /// The digit here joins the word after it, giving ic_camera_3head and ic_camera_4head with no
    /// underscore between digit and head. IconBack10 instead puts an underscore before its digits.
    /// How digits are spaced differs from entry to entry, so each value must be copied as written.
    /// </summary>
    public const string IconCamera3Head = "ic_camera_3head";
    public const string IconCamera4Head = "ic_camera_4head";
    public const string IconCameraBarcode = "ic_camera_barcode";
    public const string IconCameraBodyworn = "ic_camera_bodyworn";
    public const string IconCameraBullet = "ic_camera_bullet";
    public const string IconCameraDome = "ic_camera_dome";
    public const string IconCameraFisheye = "ic_camera_fisheye";
    /// <summary>
    /// Upper-case acronyms keep their capitals in the value: IconCameraLPR is ic_camera_LPR and
    /// IconCameraLPRStream is ic_camera_LPR_stream. An ordinal comparison against ic_camera_lpr
    /// would match neither.
    /// </summary>
    public const string IconCameraLPR = "ic_camera_LPR";
    public const string IconCameraLPRStream = "ic_camera_LPR_stream";
    public const string IconCameraMobile = "ic_camera_mobile";
    public const string IconCameraMobileError = "ic_camera_mobile_error";
    public const string IconCameraMobilePlay = "ic_camera_mobile_play";
    public const string IconCameraMount = "ic_camera_mount";
    public const string IconCameraMountPlay = "ic_camera_mount_play";
    public const string IconCameraNa = "ic_camera_na";
    /// <summary>
    /// Several camera kinds have a base value plus state suffixes, such as ic_camera_ptz,
    /// ic_camera_ptz_error and ic_camera_ptz_play. The mobile camera has the same three. The mount
    /// camera has only a base and _play.
    /// </summary>
    public const string IconCameraPtz = "ic_camera_ptz";
    public const string IconCameraPtzError = "ic_camera_ptz_error";
    public const string IconCameraPtzPlay = "ic_camera_ptz_play";
    public const string IconCameraQr = "ic_camera_qr";
    public const string IconCameraReverse = "ic_camera_reverse";
    public const string IconCameraStream = "ic_camera_stream";
    public const string IconCameraVehicle = "ic_camera_vehicle";
    public const string IconCaptureAddMark = "ic_capture_add_mark";
    public const string IconCar = "ic_car";
    public const string IconCards = "ic_cards";
    public const string IconCardsAll = "ic_cards_all";
    public const string IconCargotruck = "ic_cargotruck";
    public const string IconCenterLocation = "ic_center_location";
    public const string IconCentralisedLogging = "ic_centralised_logging";
    public const string IconChain = "ic_chain";
    public const string IconChainOff = "ic_chain_off";
    public const string IconChannelKnob = "ic_channel_knob";
    public const string IconChannelKnobLock = "ic_channel_knob_lock";
    public const string IconChannelMarker = "ic_channel_marker";
    public const string IconChannelMarkerOff = "ic_channel_marker_off";
    public const string IconCheck = "ic_check";
    /// <summary>
    /// The checkbox has three state values, checked, half and unchecked, each its own file, plus
    /// ic_checkbox_component. Text order puts component between checked and half.
    /// </summary>
    public const string IconCheckboxChecked = "ic_checkbox_checked";
    public const string IconCheckboxComponent = "ic_checkbox_component";
    public const string IconCheckboxHalf = "ic_checkbox_half";
    public const string IconCheckboxUnchecked = "ic_checkbox_unchecked";
    public const string IconChevronDown = "ic_chevron_down";
    public const string IconChevronLeft = "ic_chevron_left";
    public const string IconChevronRight = "ic_chevron_right";
    public const string IconChevronUp = "ic_chevron_up";
    public const string IconCircle = "ic_circle";
    /// <summary>
    /// Unlike IconCircle, whose value is ic_circle, the dark and light circles have no prefix at
    /// all: circle_dark and circle_light. Code that derives a name by putting ic_ in front would
    /// reach neither file.
    /// </summary>
    public const string IconCircleDark = "circle_dark";
    public const string IconCircleLight = "circle_light";
    public const string IconCitation = "ic_citation";
    public const string IconCivil = "ic_civil";
    public const string IconClearFormatting = "ic_clear_formatting";
    public const string IconClipRedaction = "ic_clip_redaction";
    public const string IconClock = "ic_clock";
    public const string IconCloudCheck = "ic_cloud_check";
    public const string IconCloudError = "ic_cloud_error";
    public const string IconCloudPaused = "ic_cloud_paused";
    public const string IconCloudSync = "ic_cloud_sync";
    public const string IconCloudUpload = "ic_cloud_upload";
    public const string IconCloudWaiting = "ic_cloud_waiting";
    public const string IconCobaltLight = "ic_cobalt_light";
    /// <summary>
    /// This value and the hollow one after it join words with hyphens and carry no ic_ prefix, so
    /// neither fits the underscore pattern of the rest. The constant names drop the hyphens,
    /// because a C# identifier cannot contain one.
    /// </summary>
    public const string IconCobaltLogo = "cobalt-logo";
    public const string IconCobaltLogoHollow = "cobalt-logo-hollow";
    public const string IconCollapse = "ic_collapse";
    public const string IconCollapseLeft = "ic_collapse_left";
    public const string IconColor = "ic_color";
    public const string IconColumns = "ic_columns";
    public const string IconCommandcentralApp = "ic_commandcentral_app";
    /// <summary>
    /// The value keeps a hyphen between command and line, ic_command-line. The constant name marks
    /// that break only with a capital L.
    /// </summary>
    public const string IconCommandLine = "ic_command-line";
    public const string IconComments = "ic_comments";
    public const string IconCommentsUnread = "ic_comments_unread";
    public const string IconComponent = "ic_component";
    public const string IconConnections = "ic_connections";
    /// <summary>
    /// The contact picture values include a dark and a light form, ic_contact_picture_dark and
    /// ic_contact_picture_light, beside kind-specific values such as _group and _radio. Because the
    /// list is sorted, the dark and light forms are not next to each other.
    /// </summary>
    public const string IconContactPictureBroadcast = "ic_contact_picture_broadcast";
    public const string IconContactPictureDark = "ic_contact_picture_dark";
    public const string IconContactPictureEnterprise = "ic_contact_picture_enterprise";
    public const string IconContactPictureGroup = "ic_contact_picture_group";
    public const string IconContactPictureIncident = "ic_contact_picture_incident";
    public const string IconContactPictureLight = "ic_contact_picture_light";
    public const string IconContactPictureOrg = "ic_contact_picture_org";
    public const string IconContactPictureRadio = "ic_contact_picture_radio";
    public const string IconContacts = "ic_contacts";
    public const string IconContactsAvailable = "ic_contacts_available";
    public const string IconContactsBusy = "ic_contacts_busy";
    /// <summary>
    /// IconContactsGroupAdd and IconContactsGroupsAdd differ by one s and map to
    /// ic_contacts_group_add and ic_contacts_groups_add, two different files. Using one in place of
    /// the other compiles without complaint and shows the other image.
    /// </summary>
    public const string IconContactsGroupAdd = "ic_contacts_group_add";
    public const string IconContactsGroups = "ic_contacts_groups";
    public const string IconContactsGroupsAdd = "ic_contacts_groups_add";
    public const string IconContactsGroupsAvatar = "ic_contacts_groups_avatar";
    public const string IconContactsPeople = "ic_contacts_people";
    public const string IconContactsPeopleAdd = "ic_contacts_people_add";
    public const string IconContactsSecurity = "ic_contacts_security";
    public const string IconContactsSettings = "ic_contacts_settings";
    public const string IconConvergedActive = "ic_converged_active";
    public const string IconConvergedChange = "ic_converged_change";
    public const string IconConvergedError = "ic_converged_error";
    public const string IconConversation = "ic_conversation";
    public const string IconConversationNew = "ic_conversation_new";
    public const string IconCoordinates = "ic_coordinates";
    public const string IconCopy = "ic_copy";
    public const string IconCopyFolder = "ic_copy_folder";
    public const string IconCredential = "ic_credential";
    public const string IconCuffs = "ic_cuffs";
    public const string IconCursor = "ic_cursor";
    public const string IconDashboard = "ic_dashboard";
    public const string IconDatabaseNew = "ic_database_new";
    public const string IconDataGraph = "ic_data_graph";
    public const string IconDataReport = "ic_data_report";
    public const string IconDataTable = "ic_data_table";
    public const string IconDateTime = "ic_date_time";
    public const string IconDes = "ic_des";
    public const string IconDetectionFace = "ic_detection_face";
    public const string IconDev = "ic_dev";
    public const string IconDeviceBodyworn = "ic_device_bodyworn";
    public const string IconDeviceRadionext = "ic_device_radionext";
    public const string IconDevops = "ic_devops";
    public const string IconDialpad = "ic_dialpad";
    public const string IconDiskdrive = "ic_diskdrive";
    public const string IconDispatch = "ic_dispatch";
    public const string IconDispatchAvatar = "ic_dispatch_avatar";
    public const string IconDoorClosed = "ic_door_closed";
    public const string IconDoorOpen = "ic_door_open";
    public const string IconDormant = "ic_dormant";
    /// <summary>
    /// IconDownload is the base value, and the three after it append _error, _unavailable and
    /// _warning. IconFileDownload is a separate value, ic_file_download, not one of these states.
    /// </summary>
    public const string IconDownload = "ic_download";
    public const string IconDownloadError = "ic_download_error";
    public const string IconDownloadUnavailable = "ic_download_unavailable";
    public const string IconDownloadWarning = "ic_download_warning";
    public const string IconDpad2 = "ic_dpad_2";
    public const string IconDpad4 = "ic_dpad_4";
    public const string IconDraw = "ic_draw";
    public const string IconDrawTool = "ic_draw_tool";
    public const string IconDropArrow = "ic_drop_arrow";
    public const string IconDtmf = "ic_dtmf";
    public const string IconEagleview = "ic_eagleview";
    public const string IconEagleviewLogo = "ic_eagleView_logo";
    public const string IconEdit = "ic_edit";
    public const string IconEditCanvas = "ic_edit_canvas";
    public const string IconEmail = "ic_email";
    public const string IconEmergency = "ic_emergency";
    public const string IconEmergencyAcked = "ic_emergency_acked";
    public const string IconEmergencyActive = "ic_emergency_active";
    public const string IconEmergencyCancel = "ic_emergency_cancel";
    public const string IconEmergencyEndTonesActive = "ic_emergency_end_tones_active";
    public const string IconEmergencyEndTonesInactive = "ic_emergency_end_tones_inactive";
    public const string IconEmergencyMessage = "ic_emergency_message";
    public const string IconEmergencyRemote = "ic_emergency_remote";
    public const string IconEmoji = "ic_emoji";
    public const string IconEmsignia = "ic_emsignia";
    public const string IconEmsigniaDark = "ic_emsignia_dark";
    public const string IconEmsigniaLight = "ic_emsignia_light";
    public const string IconEncryptAnalog = "ic_encrypt_analog";
    public const string IconEncryptKeyfail = "ic_encrypt_keyfail";
    public const string IconEntityNumberInput = "ic_entity_number_input";
    /// <summary>
    /// IconErase and IconEraser differ only by the final r and give two separate files, ic_erase
    /// and ic_eraser.
    /// </summary>
    public const string IconErase = "ic_erase";
    public const string IconEraser = "ic_eraser";
    /// <summary>
    /// Error has three values here: ic_error, ic_error_low and ic_error_secondary. The system
    /// status group further down has its own error and error_secondary pair under
    /// ic_system_status_, and those are different files.
    /// </summary>
    public const string IconError = "ic_error";
    public const string IconErrorLow = "ic_error_low";
    public const string IconErrorSecondary = "ic_error_secondary";
    public const string IconEvent = "ic_event";
    public const string IconEvidence = "ic_evidence";
    public const string IconEvidenceDigital = "ic_evidence_digital";
    public const string IconExclamationMark = "ic_exclamation_mark";
    public const string IconExclusionPatrol = "ic_exclusion_patrol";
    public const string IconExclusionPatrolOff = "ic_exclusion_patrol_off";
    public const string IconExpandDown = "ic_expand_down";
    public const string IconExpandRight = "ic_expand_right";
    public const string IconExport = "ic_export";
    public const string IconFallback = "ic_fallback";
    public const string IconFaq = "ic_faq";
    public const string IconFavoriteOff = "ic_favorite_off";
    public const string IconFavoriteOn = "ic_favorite_on";
    public const string IconFeedback = "ic_feedback";
    /// <summary>
    /// The file names show how plain text order splits related entries. File, FileAi, FileCabinet,
    /// FileCheck, FileDownload and FileEmpty come first, and every Filetype name follows.
    /// IconFileUpload lands after IconFiletypeZip because, after the shared file, u sorts after t.
    /// </summary>
    public const string IconFile = "ic_file";
    public const string IconFileAi = "ic_file_ai";
    public const string IconFileCabinet = "ic_file_cabinet";
    public const string IconFileCheck = "ic_file_check";
    public const string IconFileDownload = "ic_file_download";
    public const string IconFileEmpty = "ic_file_empty";
    public const string IconFiletypeAudio = "ic_filetype_audio";
    public const string IconFiletypeList = "ic_filetype_list";
    public const string IconFiletypeListAdd = "ic_filetype_list_add";
    public const string IconFiletypeListError = "ic_filetype_list_error";
    public const string IconFiletypePdf = "ic_filetype_pdf";
    public const string IconFiletypeScv = "ic_filetype_scv";
    public const string IconFiletypeUnknown = "ic_filetype_unknown";
    public const string IconFiletypeWaveform = "ic_filetype_waveform";
    public const string IconFiletypeWord = "ic_filetype_word";
    public const string IconFiletypeZip = "ic_filetype_zip";
    public const string IconFileUpload = "ic_file_upload";
    public const string IconFillWidth = "ic_fill_width";
    /// <summary>
    /// The filter values carry sm as a word of its own, as in ic_filter_sm and ic_filter_sm_off.
    /// IconFilterClearSm puts it last, ic_filter_clear_sm, so sm does not always follow filter
    /// directly.
    /// </summary>
    public const string IconFilterClearSm = "ic_filter_clear_sm";
    public const string IconFilterSm = "ic_filter_sm";
    public const string IconFilterSmOff = "ic_filter_sm_off";
    public const string IconFirmwareAssign = "ic_firmware_assign";
    /// <summary>
    /// The value's casing does not follow the constant's: IconFirsttwo holds ic_FirstTwo, with
    /// capital F and T. Lower-casing or re-capitalising the name cannot reproduce it, and an
    /// ordinal comparison against ic_firsttwo fails.
    /// </summary>
    public const string IconFirsttwo = "ic_FirstTwo";
    public const string IconFlagOff = "ic_flag_off";
    public const string IconFlagOn = "ic_flag_on";
    public const string IconFlash = "ic_flash";
    /// <summary>
    /// IconFlashOff comes after the two flashlight values rather than beside IconFlash, because
    /// after the shared flash, l sorts before o. Its value is ic_flash_off, while flashlight stays
    /// one word, ic_flashlight.
    /// </summary>
    public const string IconFlashlight = "ic_flashlight";
    public const string IconFlashlightOn = "ic_flashlight_on";
    public const string IconFlashOff = "ic_flash_off";
    public const string IconFloorplan = "ic_floorplan";
    public const string IconFolder = "ic_folder";
    public const string IconFolderAdd = "ic_folder_add";
    public const string IconFolderFavorites = "ic_folder_favorites";
    public const string IconFolderLink = "ic_folder_link";
    public const string IconFolderUpload = "ic_folder_upload";
    public const string IconFormatting = "ic_formatting";
    public const string IconFormattingTextHighlight = "ic_formatting_text_highlight";
    /// <summary>
    /// The form values appear as child, grandchild, parent and rule in text order, not in the order
    /// of any hierarchy, and each ends in a single lower-case word.
    /// </summary>
    public const string IconFormChild = "ic_form_child";
    public const string IconFormGrandchild = "ic_form_grandchild";
    public const string IconFormParent = "ic_form_parent";
    public const string IconFormRule = "ic_form_rule";
    public const string IconForward = "ic_forward";
    /// <summary>
    /// Same ordering as the back series, 10, 30 then 5, because the names compare as text. Each
    /// value puts the number after an underscore, as in ic_forward_5.
    /// </summary>
    public const string IconForward10 = "ic_forward_10";
    public const string IconForward30 = "ic_forward_30";
    public const string IconForward5 = "ic_forward_5";
    public const string IconFreetextChips = "ic_freetext_chips";
    public const string IconFrequency = "ic_frequency";
    public const string IconFullscreen = "ic_fullscreen";
    public const string IconFullVideo = "ic_full_video";
    public const string IconGallery = "ic_gallery";
    public const string IconGalleryGrid = "ic_gallery_grid";
    public const string IconGalleryList = "ic_gallery_list";
    public const string IconGetStarted = "ic_get_started";
    public const string IconGlyphBullet = "ic_glyph_bullet";
    public const string IconGps = "ic_gps";
    public const string IconGpsBusy = "ic_gps_busy";
    /// <summary>
    /// The value mixes separators: an underscore after groups, then a hyphen inside data-only,
    /// giving ic_groups_data-only. The voice-only value after it does the same. The hyphen has no
    /// counterpart in the constant name.
    /// </summary>
    public const string IconGroupsDataOnly = "ic_groups_data-only";
    public const string IconGroupsVoiceOnly = "ic_groups_voice-only";
    public const string IconGuardian = "ic_guardian";
    public const string IconHash = "ic_hash";
    public const string IconHazard = "ic_hazard";
    public const string IconHazmat = "ic_hazmat";
    public const string IconHeadphones = "ic_headphones";
    public const string IconHealthMonitor = "ic_health_monitor";
    public const string IconHelp = "ic_help";
    public const string IconHighVolumeDataStatus = "ic_high_volume_data_status";
    public const string IconHistory = "ic_history";
    public const string IconHit = "ic_hit";
    public const string IconHolster = "ic_holster";
    public const string IconHome = "ic_home";
    public const string IconHomeRevert = "ic_home_revert";
    public const string IconHowling = "ic_howling";
    public const string IconHowlingOff = "ic_howling_off";
    public const string IconHyperlink = "ic_hyperlink";
    public const string IconIce = "ic_ice";
    public const string IconIcua = "ic_icua";
    public const string IconIcuaOff = "ic_icua_off";
    public const string IconIdBadge = "ic_id_badge";
    public const string IconIdCard = "ic_id_card";
    public const string IconIdVisitorBadge = "ic_id_visitor_badge";
    public const string IconIgnition = "ic_ignition";
    public const string IconImageRedaction = "ic_image_redaction";
    /// <summary>
    /// Three incident kinds share ic_in_app_incident_ and end in a single word: ems, fire or
    /// police. The name splits In, App and Incident into separate words, so the value is not
    /// ic_inapp_incident_ems.
    /// </summary>
    public const string IconInAppIncidentEms = "ic_in_app_incident_ems";
    public const string IconInAppIncidentFire = "ic_in_app_incident_fire";
    public const string IconInAppIncidentPolice = "ic_in_app_incident_police";
    public const string IconInCarRedaction = "ic_in_car_redaction";
    public const string IconIncident = "ic_incident";
    public const string IconIncidentAdd = "ic_incident_add";
    public const string IconIncidentAvatar = "ic_incident_avatar";
    /// <summary>
    /// The incoming pause and play values pair with the outgoing ones further down,
    /// ic_outgoing_pause and ic_outgoing_play. The direction is the first word of these values,
    /// unlike the call values, where it comes after call.
    /// </summary>
    public const string IconIncomingPause = "ic_incoming_pause";
    public const string IconIncomingPlay = "ic_incoming_play";
    public const string IconIndentDecrease = "ic_indent_decrease";
    public const string IconIndentIncrease = "ic_indent_increase";
    public const string IconIndicatorArrow = "ic_indicator_arrow";
    public const string IconIndicatorDash = "ic_indicator_dash";
    public const string IconInformation = "ic_information";
    public const string IconInput = "ic_input";
    public const string IconIntercom = "ic_intercom";
    public const string IconInterview = "ic_interview";
    public const string IconItalic = "ic_italic";
    /// <summary>
    /// Key-based names interleave with words that only begin with key. ic_keyboard falls between
    /// ic_key and ic_key_rekey, and ic_keyset falls between ic_key_rekey and ic_key_transmit,
    /// because the names compare letter by letter: keyb, keyr, keys, keyt. Keyboard and Keyset are
    /// whole words in their values, with no underscore after key.
    /// </summary>
    public const string IconKey = "ic_key";
    public const string IconKeyboard = "ic_keyboard";
    public const string IconKeyRekey = "ic_key_rekey";
    public const string IconKeyset = "ic_keyset";
    public const string IconKeyTransmit = "ic_key_transmit";
    public const string IconKeyUnknown = "ic_key_unknown";
    public const string IconLaptop = "ic_laptop";
    /// <summary>
    /// The value uses launcher_ as its prefix and keeps CDM in capitals, launcher_CDM. It fits
    /// neither the ic_ prefix nor the lower-case form that most values have.
    /// </summary>
    public const string IconLauncherCDM = "launcher_CDM";
    public const string IconLayers = "ic_layers";
    public const string IconLayoutChartBarHorizontal = "ic_layout_chart_bar_horizontal";
    public const string IconLayoutChartBarVertical = "ic_layout_chart_bar_vertical";
    public const string IconLayoutChartDonut = "ic_layout_chart_donut";
    public const string IconLayoutSettings = "ic_layout_settings";
    public const string IconLeaf = "ic_leaf";
    public const string IconLegend = "ic_legend";
    /// <summary>
    /// LightOff, LightOn, LightsSirens, LightsSirensOn and LightUnknown sort as text: lighto, then
    /// lights, then lightu. The sirens values therefore sit inside the light group rather than
    /// after it.
    /// </summary>
    public const string IconLightOff = "ic_light_off";
    public const string IconLightOn = "ic_light_on";
    /// <summary>
    /// The value joins lights and sirens with a plus sign, ic_lights+sirens, and the on form adds
    /// _on after it. A plus cannot appear in a C# identifier, so the constant name simply runs the
    /// words together.
    /// </summary>
    public const string IconLightsSirens = "ic_lights+sirens";
    public const string IconLightsSirensOn = "ic_lights+sirens_on";
    public const string IconLightUnknown = "ic_light_unknown";
    public const string IconLinecapEndArrow = "ic_linecap_end_arrow";
    public const string IconLinecapEndCircle = "ic_linecap_end_circle";
    public const string IconLinecapLine = "ic_linecap_line";
    public const string IconLinecapStartArrow = "ic_linecap_start_arrow";
    public const string IconLinecapStartCircle = "ic_linecap_start_circle";
    /// <summary>
    /// IconLinestyleDash2 and IconLinestyleDash4 put an underscore before the digit, as in
    /// ic_linestyle_dash_2. The dpad values ic_dpad_2 and ic_dpad_4 do the same.
    /// </summary>
    public const string IconLinestyleDash2 = "ic_linestyle_dash_2";
    public const string IconLinestyleDash4 = "ic_linestyle_dash_4";
    public const string IconLinestyleLine = "ic_linestyle_line";
    public const string IconLinked = "ic_linked";
    public const string IconListArrowDown = "ic_list_arrow_down";
    public const string IconListArrowRight = "ic_list_arrow_right";
    public const string IconListGrip = "ic_list_grip";
    public const string IconListview = "ic_listview";
    /// <summary>
    /// IconLocationMe, IconMapMe and IconMylocation hold three different values: ic_location_me,
    /// ic_map_me and ic_mylocation. In IconMylocation, my and location form one word, while
    /// IconLocationMe splits them.
    /// </summary>
    public const string IconLocation = "ic_location";
    public const string IconLocationAdd = "ic_location_add";
    public const string IconLocationClear = "ic_location_clear";
    public const string IconLocationMe = "ic_location_me";
    public const string IconLocationPin = "ic_location_pin";
    /// <summary>
    /// The lock values come in solid and hollow forms, each with closed and open, giving four
    /// files. Text order places both hollow values between ic_lock_closed and ic_lock_open.
    /// </summary>
    public const string IconLockClosed = "ic_lock_closed";
    public const string IconLockHollowClosed = "ic_lock_hollow_closed";
    public const string IconLockHollowOpen = "ic_lock_hollow_open";
    public const string IconLockOpen = "ic_lock_open";
    public const string IconMagnet = "ic_magnet";
    public const string IconMailRead = "ic_mail_read";
    public const string IconMailUnread = "ic_mail_unread";
    public const string IconMapMe = "ic_map_me";
    public const string IconMapMylocationDeselect = "ic_map_mylocation_deselect";
    public const string IconMapNorth = "ic_map_north";
    public const string IconMapping = "ic_mapping";
    public const string IconMdl = "ic_mdl";
    public const string IconMeasure = "ic_measure";
    public const string IconMeasureArea = "ic_measure_area";
    public const string IconMeasureDistance = "ic_measure_distance";
    /// <summary>
    /// The media transport values all carry media_, as in ic_media_play. They are separate files
    /// from IconPlay, IconPause and IconStop later in the list, whose values are ic_play, ic_pause
    /// and ic_stop.
    /// </summary>
    public const string IconMediaBack = "ic_media_back";
    public const string IconMediaForward = "ic_media_forward";
    public const string IconMediaFrameNext = "ic_media_frame_next";
    public const string IconMediaFramePrevious = "ic_media_frame_previous";
    public const string IconMediaMove = "ic_media_move";
    public const string IconMediaNext = "ic_media_next";
    public const string IconMediaPause = "ic_media_pause";
    public const string IconMediaPlay = "ic_media_play";
    public const string IconMediaPrevious = "ic_media_previous";
    public const string IconMediaRepeat = "ic_media_repeat";
    public const string IconMediaStop = "ic_media_stop";
    public const string IconMemberlist = "ic_memberlist";
    public const string IconMenu = "ic_menu";
    public const string IconMenuAvailable = "ic_menu_available";
    public const string IconMenuClose = "ic_menu_close";
    public const string IconMenuOpen = "ic_menu_open";
    public const string IconMenuUnavailable = "ic_menu_unavailable";
    public const string IconMessageBroadcast = "ic_message_broadcast";
    public const string IconMessageBroadcastAvatar = "ic_message_broadcast_avatar";
    public const string IconMessageList = "ic_message_list";
    public const string IconMessagesError = "ic_messages_error";
    public const string IconMessagesSettings = "ic_messages_settings";
    public const string IconMessagingFwd = "ic_messaging_fwd";
    public const string IconMessagingList = "ic_messaging_list";
    public const string IconMetadata = "ic_metadata";
    public const string IconMigration = "ic_migration";
    public const string IconMissed = "ic_missed";
    public const string IconModusOperandi = "ic_modus_operandi";
    public const string IconMonitor = "ic_monitor";
    public const string IconMonitorError = "ic_monitor_error";
    public const string IconMonitorPerson = "ic_monitor_person";
    public const string IconMore = "ic_more";
    public const string IconMoreHorizontal = "ic_more_horizontal";
    public const string IconMotorcycle = "ic_motorcycle";
    public const string IconMsel = "ic_msel";
    public const string IconMuteOff = "ic_mute_off";
    public const string IconMuteOn = "ic_mute_on";
    public const string IconMylocation = "ic_mylocation";
    public const string IconMylocationOff = "ic_mylocation_off";
    /// <summary>
    /// Each of the fifteen nav values is ic_nav_ plus one lower-case word with the direction fused
    /// into it, as in ic_nav_sharpleft rather than ic_nav_sharp_left. The constant names match this
    /// by writing left and right in lower case.
    /// </summary>
    public const string IconNavBearleft = "ic_nav_bearleft";
    public const string IconNavBearright = "ic_nav_bearright";
    public const string IconNavForkleft = "ic_nav_forkleft";
    public const string IconNavForkright = "ic_nav_forkright";
    public const string IconNavHighwaymerge = "ic_nav_highwaymerge";
    public const string IconNavRampleft = "ic_nav_rampleft";
    public const string IconNavRampright = "ic_nav_rampright";
    public const string IconNavRoundabout = "ic_nav_roundabout";
    public const string IconNavSharpleft = "ic_nav_sharpleft";
    public const string IconNavSharpright = "ic_nav_sharpright";
    public const string IconNavStop = "ic_nav_stop";
    public const string IconNavStraight = "ic_nav_straight";
    public const string IconNavTurnleft = "ic_nav_turnleft";
    public const string IconNavTurnright = "ic_nav_turnright";
    public const string IconNavUturn = "ic_nav_uturn";
    /// <summary>
    /// Network values build on ic_network_. The signal pair has a third value,
    /// ic_network_signal_on_error, which extends the on value rather than the off value.
    /// </summary>
    public const string IconNetwork = "ic_network";
    public const string IconNetworkConnect = "ic_network_connect";
    public const string IconNetworkError = "ic_network_error";
    public const string IconNetworkOff = "ic_network_off";
    public const string IconNetworkSettings = "ic_network_settings";
    public const string IconNetworkSignalOff = "ic_network_signal_off";
    public const string IconNetworkSignalOn = "ic_network_signal_on";
    public const string IconNetworkSignalOnError = "ic_network_signal_on_error";
    public const string IconNetworkWifiOff = "ic_network_wifi_off";
    public const string IconNfc = "ic_nfc";
    public const string IconNoiseCancellation = "ic_noise_cancellation";
    public const string IconNote = "ic_note";
    public const string IconNotification = "ic_notification";
    public const string IconNotificationOff = "ic_notification_off";
    public const string IconNotifyCallMissed = "ic_notify_call_missed";
    public const string IconNotifyMessagesMultiple = "ic_notify_messages_multiple";
    public const string IconNotifyMobilevpn = "ic_notify_mobilevpn";
    public const string IconNumberList = "ic_number_list";
    public const string IconNumericInput = "ic_numeric_input";
    public const string IconOpen = "ic_open";
    public const string IconOutgoingPause = "ic_outgoing_pause";
    public const string IconOutgoingPictureAdd = "ic_outgoing_picture_add";
    public const string IconOutgoingPlay = "ic_outgoing_play";
    public const string IconOverlayPause = "ic_overlay_pause";
    public const string IconOverlayPlay = "ic_overlay_play";
    public const string IconOverlayRemove = "ic_overlay_remove";
    public const string IconPaginatedReport = "ic_paginated_report";
    public const string IconPaging = "ic_paging";
    public const string IconPagingAbort = "ic_paging_abort";
    public const string IconPagingAlias = "ic_paging_alias";
    public const string IconPagingHistory = "ic_paging_history";
    public const string IconPagingSend = "ic_paging_send";
    public const string IconPan = "ic_pan";
    public const string IconPanelArrow = "ic_panel_arrow";
    public const string IconPanelContract = "ic_panel_contract";
    public const string IconPanelDropdown = "ic_panel_dropdown";
    public const string IconPanelExpand = "ic_panel_expand";
    public const string IconPanelGrip = "ic_panel_grip";
    public const string IconPanelMinimize = "ic_panel_minimize";
    public const string IconPanelSort = "ic_panel_sort";
    public const string IconParallelOps = "ic_parallel_ops";
    public const string IconPartition = "ic_partition";
    public const string IconPaste = "ic_paste";
    /// <summary>
    /// IconPatchmonitor is ic_patchmonitor and IconPttPatchmonitor is ic_ptt_patchmonitor. The Ptt
    /// prefix makes them two different files.
    /// </summary>
    public const string IconPatchmonitor = "ic_patchmonitor";
    public const string IconPause = "ic_pause";
    public const string IconPendingReport = "ic_pending_report";
    public const string IconPerson = "ic_person";
    public const string IconPersondown = "ic_persondown";
    public const string IconPhysicalProperty = "ic_physical_property";
    public const string IconPictureExpired = "ic_picture_expired";
    public const string IconPin = "ic_pin";
    public const string IconPinned = "ic_pinned";
    public const string IconPlate = "ic_plate";
    public const string IconPlatforms = "ic_platforms";
    public const string IconPlay = "ic_play";
    public const string IconPolygon = "ic_polygon";
    /// <summary>
    /// The eight positions sort as text: Bottom, BottomLeft, BottomRight, Left, Right, Top,
    /// TopLeft, TopRight. Each corner sits beside its edge, and the list order is neither clockwise
    /// nor a grid.
    /// </summary>
    public const string IconPositionBottom = "ic_position_bottom";
    public const string IconPositionBottomLeft = "ic_position_bottom_left";
    public const string IconPositionBottomRight = "ic_position_bottom_right";
    public const string IconPositionLeft = "ic_position_left";
    public const string IconPositionRight = "ic_position_right";
    public const string IconPositionTop = "ic_position_top";
    public const string IconPositionTopLeft = "ic_position_top_left";
    public const string IconPositionTopRight = "ic_position_top_right";
    public const string IconPremises = "ic_premises";
    public const string IconPrinter = "ic_printer";
    /// <summary>
    /// Priority digits run from 0 to 9, one constant each, and each value is ic_priority_ plus the
    /// digit: a priority of 7 selects IconPriority7 and the file ic_priority_7. No digit constant
    /// covers 10 or more. The named priorities after the series are separate files.
    /// </summary>
    public const string IconPriority0 = "ic_priority_0";
    public const string IconPriority1 = "ic_priority_1";
    public const string IconPriority2 = "ic_priority_2";
    public const string IconPriority3 = "ic_priority_3";
    public const string IconPriority4 = "ic_priority_4";
    public const string IconPriority5 = "ic_priority_5";
    public const string IconPriority6 = "ic_priority_6";
    public const string IconPriority7 = "ic_priority_7";
    public const string IconPriority8 = "ic_priority_8";
    public const string IconPriority9 = "ic_priority_9";
    /// <summary>
    /// IconPriorityP1 keeps its digit joined to p, giving ic_priority_p1, a different file from
    /// ic_priority_1 in IconPriority1. IconPriorityNd and IconPriorityDiagnostic likewise stand
    /// apart from the digit series.
    /// </summary>
    public const string IconPriorityDiagnostic = "ic_priority_diagnostic";
    public const string IconPriorityHigh = "ic_priority_high";
    public const string IconPriorityHighOff = "ic_priority_high_off";
    public const string IconPriorityNd = "ic_priority_nd";
    public const string IconPriorityP1 = "ic_priority_p1";
    public const string IconPriorityUnknown = "ic_priority_unknown";
    public const string IconPrivacy = "ic_privacy";
    public const string IconPrivacyAes = "ic_privacy_aes";
    public const string IconPrivacyOff = "ic_privacy_off";
    public const string IconProgressDone = "ic_progress_done";
    public const string IconProgressInprogress = "ic_progress_inprogress";
    public const string IconProgressTodo = "ic_progress_todo";
    public const string IconProperty = "ic_property";
    /// <summary>
    /// The Ptt names form the largest run with one shared prefix, ic_ptt_, from IconPtt to
    /// IconPttWave. Within it, longer values extend shorter ones word by word, as ic_ptt_patchgroup
    /// does into ic_ptt_patchgroup_clear, ic_ptt_patchgroup_coded and ic_ptt_patchgroup_mixed. Each
    /// extension is its own file.
    /// </summary>
    public const string IconPtt = "ic_ptt";
    public const string IconPttAlert = "ic_ptt_alert";
    public const string IconPttAudio = "ic_ptt_audio";
    public const string IconPttBroadcast = "ic_ptt_broadcast";
    public const string IconPttChannel = "ic_ptt_channel";
    public const string IconPttConversations = "ic_ptt_conversations";
    public const string IconPttDirect = "ic_ptt_direct";
    public const string IconPttError = "ic_ptt_error";
    public const string IconPttExport = "ic_ptt_export";
    public const string IconPttFavorite = "ic_ptt_favorite";
    public const string IconPttGateway = "ic_ptt_gateway";
    public const string IconPttGatewaySwitch = "ic_ptt_gateway_switch";
    public const string IconPttImport = "ic_ptt_import";
    public const string IconPttListen = "ic_ptt_listen";
    /// <summary>
    /// Low power has three values, ic_ptt_lowpower, ic_ptt_lowpower_off and ic_ptt_lowpower_on, so
    /// here the base is neither the on state nor the off state. Lowpower is one word in these
    /// values, while the power-level group below splits power from low.
    /// </summary>
    public const string IconPttLowpower = "ic_ptt_lowpower";
    public const string IconPttLowpowerOff = "ic_ptt_lowpower_off";
    public const string IconPttLowpowerOn = "ic_ptt_lowpower_on";
    public const string IconPttMissed = "ic_ptt_missed";
    public const string IconPttNotification = "ic_ptt_notification";
    public const string IconPttPatchgroup = "ic_ptt_patchgroup";
    public const string IconPttPatchgroupClear = "ic_ptt_patchgroup_clear";
    public const string IconPttPatchgroupCoded = "ic_ptt_patchgroup_coded";
    public const string IconPttPatchgroupMixed = "ic_ptt_patchgroup_mixed";
    public const string IconPttPatchmonitor = "ic_ptt_patchmonitor";
    /// <summary>
    /// The power values list as High, Low, LowOff, Medhigh and Medlow in text order, which is not
    /// the order of the levels. Medhigh and medlow are single words in their values, as in
    /// ic_ptt_power_medhigh, while low_off gets an underscore.
    /// </summary>
    public const string IconPttPowerHigh = "ic_ptt_power_high";
    public const string IconPttPowerLow = "ic_ptt_power_low";
    public const string IconPttPowerLowOff = "ic_ptt_power_low_off";
    public const string IconPttPowerMedhigh = "ic_ptt_power_medhigh";
    public const string IconPttPowerMedlow = "ic_ptt_power_medlow";
    public const string IconPttPrivate = "ic_ptt_private";
    public const string IconPttRadioSecure = "ic_ptt_radio_secure";
    public const string IconPttRepeater = "ic_ptt_repeater";
    public const string IconPttRepeaterUnknown = "ic_ptt_repeater_unknown";
    public const string IconPttResourcecall = "ic_ptt_resourcecall";
    public const string IconPttRsm = "ic_ptt_rsm";
    public const string IconPttScan = "ic_ptt_scan";
    public const string IconPttScanlist = "ic_ptt_scanlist";
    public const string IconPttSecure = "ic_ptt_secure";
    public const string IconPttSecureOff = "ic_ptt_secure_off";
    public const string IconPttSync = "ic_ptt_sync";
    public const string IconPttTalkgroup = "ic_ptt_talkgroup";
    public const string IconPttTalkgroupActivity = "ic_ptt_talkgroup_activity";
    public const string IconPttVoiceampOff = "ic_ptt_voiceamp_off";
    public const string IconPttVoiceampOn = "ic_ptt_voiceamp_on";
    public const string IconPttVoiceSelectCall = "ic_ptt_voice_select_call";
    public const string IconPttWave = "ic_ptt_wave";
    public const string IconPublicaddress = "ic_publicaddress";
    public const string IconPurgeRequest = "ic_purge_request";
    /// <summary>
    /// Ii is treated as one word, so IconQuickcallIi is ic_quickcall_ii, and quickcall itself is
    /// one lower-case run. IconQuickVkb follows because quickc sorts before quickv.
    /// </summary>
    public const string IconQuickcallIi = "ic_quickcall_ii";
    public const string IconQuickVkb = "ic_quick_vkb";
    /// <summary>
    /// IconRadioBtn and IconRadioBtnCheck form a pair, ic_radio_btn and ic_radio_btn_check.
    /// IconRadioCheck is a third value without btn, and the two check values are different files.
    /// </summary>
    public const string IconRadioBtn = "ic_radio_btn";
    public const string IconRadioBtnCheck = "ic_radio_btn_check";
    public const string IconRadioCheck = "ic_radio_check";
    public const string IconRadioDgna = "ic_radio_dgna";
    public const string IconRadioDisable = "ic_radio_disable";
    public const string IconRadioEnable = "ic_radio_enable";
    public const string IconRadioEncrypt = "ic_radio_encrypt";
    public const string IconRadioProfiles = "ic_radio_profiles";
    public const string IconRadioProgramming = "ic_radio_programming";
    public const string IconRadioRoam = "ic_radio_roam";
    public const string IconRadioSecure = "ic_radio_secure";
    public const string IconRaisedHand = "ic_raised_hand";
    public const string IconReadReceipt = "ic_read_receipt";
    public const string IconRecord = "ic_record";
    public const string IconRecordIncident = "ic_record_incident";
    public const string IconRecordPerson = "ic_record_person";
    public const string IconRectangle = "ic_rectangle";
    /// <summary>
    /// Names that begin with Redaction cluster here. Names that end with Redaction, such as
    /// IconAudioRedaction, IconClipRedaction and IconVideoRedaction, sit under their first word
    /// elsewhere. Finding every redaction image means checking both forms.
    /// </summary>
    public const string IconRedactionAi = "ic_redaction_ai";
    public const string IconRedactionFullFrame = "ic_redaction_full_frame";
    public const string IconRedactionManual = "ic_redaction_manual";
    public const string IconRedactionProject = "ic_redaction_project";
    public const string IconRedactionSmart = "ic_redaction_smart";
    public const string IconRedo = "ic_redo";
    public const string IconRefresh = "ic_refresh";
    public const string IconRemove = "ic_remove";
    public const string IconRepair = "ic_repair";
    public const string IconRepeaterOff = "ic_repeater_off";
    public const string IconReply = "ic_reply";
    public const string IconResponseInhibit = "ic_response_inhibit";
    public const string IconRestore = "ic_restore";
    public const string IconRight = "ic_right";
    public const string IconRotate = "ic_rotate";
    public const string IconRotateObject = "ic_rotate_object";
    public const string IconRoute = "ic_route";
    public const string IconRoutePlan = "ic_route_plan";
    public const string IconRouter = "ic_router";
    public const string IconRouterError = "ic_router_error";
    public const string IconRouterOff = "ic_router_off";
    /// <summary>
    /// The Rsm voiceamp pair, ic_rsm_voiceamp_off and ic_rsm_voiceamp_on, shares its tail with the
    /// ic_ptt_voiceamp_ pair among the Ptt names. The prefixes make these four separate files.
    /// </summary>
    public const string IconRsmVoiceampOff = "ic_rsm_voiceamp_off";
    public const string IconRsmVoiceampOn = "ic_rsm_voiceamp_on";
    public const string IconSafety = "ic_safety";
    public const string IconSafetyOff = "ic_safety_off";
    public const string IconSave = "ic_save";
    public const string IconScissors = "ic_scissors";
    public const string IconScissorsCancel = "ic_scissors_cancel";
    public const string IconScreenshot = "ic_screenshot";
    public const string IconSeal = "ic_seal";
    public const string IconSearch = "ic_search";
    public const string IconSelect = "ic_select";
    public const string IconSelectiveIntercom = "ic_selective_intercom";
    public const string IconSelectMultiselect = "ic_select_multiselect";
    public const string IconSendSm = "ic_send_sm";
    public const string IconSense = "ic_sense";
    public const string IconSenseAdd = "ic_sense_add";
    public const string IconSenseGroup = "ic_sense_group";
    public const string IconSenseUser = "ic_sense_user";
    public const string IconSensorsOff = "ic_sensors_off";
    public const string IconSensorsOn = "ic_sensors_on";
    public const string IconServer = "ic_server";
    public const string IconServerNode = "ic_server_node";
    public const string IconServerSetting = "ic_server_setting";
    public const string IconSettings = "ic_settings";
    public const string IconSettingsAdvanced = "ic_settings_advanced";
    public const string IconSettingsMenu = "ic_settings_menu";
    public const string IconShare = "ic_share";
    public const string IconSharedFrequency = "ic_shared_frequency";
    public const string IconShareInfo = "ic_share_info";
    public const string IconShareManager = "ic_share_manager";
    public const string IconShareWarning = "ic_share_warning";
    public const string IconSignaling = "ic_signaling";
    public const string IconSignIn = "ic_sign_in";
    public const string IconSignOut = "ic_sign_out";
    public const string IconSimpletouchSettingsMenu = "ic_simpletouch_settings_menu";
    public const string IconSmartGeneration = "ic_smart_generation";
    public const string IconSmartphone = "ic_smartphone";
    public const string IconSmartphoneError = "ic_smartphone_error";
    public const string IconSmartphoneLocation = "ic_smartphone_location";
    public const string IconSnapshotRedaction = "ic_snapshot_redaction";
    /// <summary>
    /// IconSortAZ and IconSortZA keep their letters in capitals, ic_sort_AZ and ic_sort_ZA, while
    /// IconSort and IconSortCustom are all lower-case. A case-sensitive comparison with ic_sort_az
    /// fails.
    /// </summary>
    public const string IconSort = "ic_sort";
    public const string IconSortAZ = "ic_sort_AZ";
    public const string IconSortCustom = "ic_sort_custom";
    public const string IconSortZA = "ic_sort_ZA";
    public const string IconSpeakers = "ic_speakers";
    public const string IconStatusAvailable = "ic_status_available";
    public const string IconStatusDonotdisturb = "ic_status_donotdisturb";
    public const string IconStatusEnroute = "ic_status_enroute";
    public const string IconStatusOffline = "ic_status_offline";
    public const string IconStatusPending = "ic_status_pending";
    public const string IconStatusUnavailable = "ic_status_unavailable";
    public const string IconStatusUnknown = "ic_status_unknown";
    public const string IconStdCamera = "ic_std_camera";
    public const string IconStop = "ic_stop";
    public const string IconStreet = "ic_street";
    public const string IconStreetIntersection = "ic_street_intersection";
    public const string IconStrikethrough = "ic_strikethrough";
    public const string IconSubscription = "ic_subscription";
    public const string IconSubsection = "ic_subsection";
    public const string IconSubtract = "ic_subtract";
    public const string IconSwitchnetwork = "ic_switchnetwork";
    public const string IconSystemPending = "ic_system_pending";
    public const string IconSystemStatus = "ic_system_status";
    public const string IconSystemStatusError = "ic_system_status_error";
    public const string IconSystemStatusErrorSecondary = "ic_system_status_error_secondary";
    public const string IconSystemStatusWarning = "ic_system_status_warning";
    public const string IconTabsOverflow = "ic_tabs_overflow";
    public const string IconTag = "ic_tag";
    public const string IconTagAdd = "ic_tag_add";
    public const string IconTakeover = "ic_takeover";
    public const string IconTaser = "ic_taser";
    public const string IconTasks = "ic_tasks";
    public const string IconTextAlignCenter = "ic_text_align_center";
    public const string IconTextAlignLeft = "ic_text_align_left";
    public const string IconTextAlignRight = "ic_text_align_right";
    public const string IconTextArea = "ic_text area";
    public const string IconTextFileRedaction = "ic_text_file_redaction";
    public const string IconTextJustified = "ic_text_justified";
    public const string IconTextLabel = "ic_text_label";
    public const string IconTextLabelOn = "ic_text_label_on";
    public const string IconTextRedaction = "ic_text_redaction";
    public const string IconThermometer = "ic_thermometer";
    /// <summary>
    /// ThicknessL, ThicknessM and ThicknessS appear in text order L, M, S, which here runs from
    /// large to small. Each letter becomes a lower-case word, as in ic_thickness_l.
    /// </summary>
    public const string IconThicknessL = "ic_thickness_l";
    public const string IconThicknessM = "ic_thickness_m";
    public const string IconThicknessS = "ic_thickness_s";
    public const string IconThumbDown = "ic_thumb_down";
    public const string IconThumbUp = "ic_thumb_up";
    public const string IconTileRemove = "ic_tile_remove";
    public const string IconTimeline = "ic_timeline";
    public const string IconTimelineAcked = "ic_timeline_acked";
    public const string IconTimelineCancel = "ic_timeline_cancel";
    public const string IconTimelineFill = "ic_timeline_fill";
    public const string IconTogglelabelEmergency = "ic_togglelabel_emergency";
    public const string IconTogglelabelOff = "ic_togglelabel_off";
    public const string IconTogglelabelOn = "ic_togglelabel_on";
    public const string IconTones = "ic_tones";
    public const string IconTonesOff = "ic_tones_off";
    public const string IconTonesTransmit = "ic_tones_transmit";
    public const string IconToolbar = "ic_toolbar";
    public const string IconTop = "ic_top";
    public const string IconTower = "ic_tower";
    public const string IconTowerMultisite = "ic_tower_multisite";
    public const string IconTowerOff = "ic_tower_off";
    public const string IconTowerSettings = "ic_tower_settings";
    public const string IconTowerSubsite = "ic_tower_subsite";
    public const string IconTranscription = "ic_transcription";
    public const string IconTransmit = "ic_transmit";
    public const string IconTrash = "ic_trash";
    public const string IconTrendingDown = "ic_trending_down";
    public const string IconTrendingFlat = "ic_trending_flat";
    public const string IconTrendingUp = "ic_trending_up";
    public const string IconUav = "ic_uav";
    public const string IconUavControl = "ic_uav_control";
    public const string IconUavControlSettings = "ic_uav_control_settings";
    public const string IconUavDown = "ic_uav_down";
    public const string IconUnderline = "ic_underline";
    public const string IconUndo = "ic_undo";
    public const string IconUnit = "ic_unit";
    public const string IconUp = "ic_up";
    public const string IconUpload = "ic_upload";
    public const string IconUserStatus = "ic_user_status";
    /// <summary>
    /// From here to IconUtilUnitWalking every value begins util_ rather than ic_. The Util in the
    /// constant name becomes that prefix, not a word after ic_, so IconUtilInfo is util_info rather
    /// than ic_util_info. The block sits between IconUserStatus and IconVehicle because Util sorts
    /// between User and Vehicle.
    /// </summary>
    public const string IconUtilAddressbook = "util_addressbook";
    public const string IconUtilAnkleMonitor = "util_ankle_monitor";
    public const string IconUtilExclamation = "util_exclamation";
    public const string IconUtilGun = "util_gun";
    public const string IconUtilHandcuffs = "util_handcuffs";
    public const string IconUtilInfo = "util_info";
    public const string IconUtilKnife = "util_knife";
    public const string IconUtilLandingSite = "util_landing_site";
    public const string IconUtilLanguage = "util_language";
    /// <summary>
    /// Numbers inside map names stay as digit words, util_map_112 and util_map_911. Text order puts
    /// 112 before 911, and both before the lettered map names.
    /// </summary>
    public const string IconUtilMap112 = "util_map_112";
    public const string IconUtilMap911 = "util_map_911";
    public const string IconUtilMapAerosol = "util_map_aerosol";
    public const string IconUtilMapAnchor = "util_map_anchor";
    public const string IconUtilMapAtomic = "util_map_atomic";
    public const string IconUtilMapBeaker = "util_map_beaker";
    public const string IconUtilMapBook = "util_map_book";
    public const string IconUtilMapBriefcase = "util_map_briefcase";
    public const string IconUtilMapBright = "util_map_bright";
    public const string IconUtilMapCamera = "util_map_camera";
    public const string IconUtilMapCheckeredflag = "util_map_checkeredflag";
    public const string IconUtilMapCloud = "util_map_cloud";
    public const string IconUtilMapCommand = "util_map_command";
    public const string IconUtilMapCommandpost = "util_map_commandpost";
    public const string IconUtilMapCompressedgas = "util_map_compressedgas";
    public const string IconUtilMapCorrosive = "util_map_corrosive";
    public const string IconUtilMapCross = "util_map_cross";
    public const string IconUtilMapCustoms = "util_map_customs";
    public const string IconUtilMapDemolition = "util_map_demolition";
    public const string IconUtilMapDining = "util_map_dining";
    public const string IconUtilMapDockClosed = "util_map_dock_closed";
    public const string IconUtilMapDockOpen = "util_map_dock_open";
    public const string IconUtilMapDogwalk = "util_map_dogwalk";
    public const string IconUtilMapEms = "util_map_ems";
    public const string IconUtilMapExterminator = "util_map_exterminator";
    public const string IconUtilMapExtinguisher = "util_map_extinguisher";
    public const string IconUtilMapEye = "util_map_eye";
    public const string IconUtilMapFile = "util_map_file";
    public const string IconUtilMapFingerprint = "util_map_fingerprint";
    public const string IconUtilMapFire = "util_map_fire";
    public const string IconUtilMapFootprints = "util_map_footprints";
    public const string IconUtilMapGavel = "util_map_gavel";
    public const string IconUtilMapGroup = "util_map_group";
    public const string IconUtilMapHead = "util_map_head";
    public const string IconUtilMapHomicide = "util_map_homicide";
    /// <summary>
    /// Single-letter map names become single-letter values: util_map_i, util_map_p and util_map_r.
    /// IconUtilMapI sorts directly before IconUtilMapInformation, because a shorter prefix comes
    /// first.
    /// </summary>
    public const string IconUtilMapI = "util_map_i";
    public const string IconUtilMapInformation = "util_map_information";
    public const string IconUtilMapLandline = "util_map_landline";
    /// <summary>
    /// Several map values have an _incoming form appended at the end: landline, phase1, phase2,
    /// sms, telematics, unknowncall and voip each pair a base with a value such as
    /// util_map_landline_incoming. Each form is its own file.
    /// </summary>
    public const string IconUtilMapLandlineIncoming = "util_map_landline_incoming";
    public const string IconUtilMapLegalnote = "util_map_legalnote";
    public const string IconUtilMapLock = "util_map_lock";
    public const string IconUtilMapMailbox = "util_map_mailbox";
    public const string IconUtilMapMissing = "util_map_missing";
    public const string IconUtilMapMonitor = "util_map_monitor";
    public const string IconUtilMapMoon = "util_map_moon";
    public const string IconUtilMapMydirection = "util_map_mydirection";
    public const string IconUtilMapP = "util_map_p";
    /// <summary>
    /// Here the digit joins the word before it: IconUtilMapPhase1 is util_map_phase1, not
    /// util_map_phase_1, unlike IconBattery1, which is ic_battery_1. The incoming form puts its
    /// suffix after the digit, giving util_map_phase1_incoming.
    /// </summary>
    public const string IconUtilMapPhase1 = "util_map_phase1";
    public const string IconUtilMapPhase1Incoming = "util_map_phase1_incoming";
    public const string IconUtilMapPhase2 = "util_map_phase2";
    public const string IconUtilMapPhase2Incoming = "util_map_phase2_incoming";
    public const string IconUtilMapPills = "util_map_pills";
    public const string IconUtilMapPlate = "util_map_plate";
    public const string IconUtilMapPlug = "util_map_plug";
    public const string IconUtilMapPolice = "util_map_police";
    public const string IconUtilMapPrinter = "util_map_printer";
    public const string IconUtilMapR = "util_map_r";
    public const string IconUtilMapRainfall = "util_map_rainfall";
    public const string IconUtilMapRapidsos = "util_map_rapidsos";
    public const string IconUtilMapSafe = "util_map_safe";
    public const string IconUtilMapScales = "util_map_scales";
    public const string IconUtilMapScissors = "util_map_scissors";
    public const string IconUtilMapSensor = "util_map_sensor";
    public const string IconUtilMapServer = "util_map_server";
    public const string IconUtilMapSettings = "util_map_settings";
    public const string IconUtilMapSheriff = "util_map_sheriff";
    public const string IconUtilMapShopping = "util_map_shopping";
    public const string IconUtilMapShovel = "util_map_shovel";
    public const string IconUtilMapSkull = "util_map_skull";
    public const string IconUtilMapSms = "util_map_sms";
    public const string IconUtilMapSmsIncoming = "util_map_sms_incoming";
    public const string IconUtilMapStar = "util_map_star";
    public const string IconUtilMapStaroflife = "util_map_staroflife";
    public const string IconUtilMapSuspect = "util_map_suspect";
    public const string IconUtilMapTarget = "util_map_target";
    public const string IconUtilMapTelematics = "util_map_telematics";
    public const string IconUtilMapTelematicsIncoming = "util_map_telematics_incoming";
    public const string IconUtilMapTelephone = "util_map_telephone";
    public const string IconUtilMapToetag = "util_map_toetag";
    public const string IconUtilMapTools = "util_map_tools";
    public const string IconUtilMapTornado = "util_map_tornado";
    public const string IconUtilMapUnknowncall = "util_map_unknowncall";
    public const string IconUtilMapUnknowncallIncoming = "util_map_unknowncall_incoming";
    public const string IconUtilMapVoip = "util_map_voip";
    public const string IconUtilMapVoipIncoming = "util_map_voip_incoming";
    public const string IconUtilMapWarning = "util_map_warning";
    public const string IconUtilMapWarrant = "util_map_warrant";
    public const string IconUtilMapWater = "util_map_water";
    public const string IconUtilMapWaves = "util_map_waves";
    /// <summary>
    /// The numeral series starts at 1 and runs to 9, one value each, from util_numeral_1 to
    /// util_numeral_9, with an underscore before the digit.
    /// </summary>
    public const string IconUtilNumeral1 = "util_numeral_1";
    public const string IconUtilNumeral2 = "util_numeral_2";
    public const string IconUtilNumeral3 = "util_numeral_3";
    public const string IconUtilNumeral4 = "util_numeral_4";
    public const string IconUtilNumeral5 = "util_numeral_5";
    public const string IconUtilNumeral6 = "util_numeral_6";
    public const string IconUtilNumeral7 = "util_numeral_7";
    public const string IconUtilNumeral8 = "util_numeral_8";
    public const string IconUtilNumeral9 = "util_numeral_9";
    public const string IconUtilPeopleCaptain = "util_people_captain";
    public const string IconUtilPeopleCitizen = "util_people_citizen";
    public const string IconUtilPeopleCorporal = "util_people_corporal";
    public const string IconUtilPeopleFire = "util_people_fire";
    public const string IconUtilPeopleLieutenant = "util_people_lieutenant";
    public const string IconUtilPeopleMedical = "util_people_medical";
    public const string IconUtilPeoplePolice = "util_people_police";
    public const string IconUtilPeopleScuba = "util_people_scuba";
    public const string IconUtilPeopleSecurity = "util_people_security";
    public const string IconUtilPeopleSergeant = "util_people_sergeant";
    public const string IconUtilPeopleSheriff = "util_people_sheriff";
    /// <summary>
    /// The star series joins its digit to star, from util_people_star1 to util_people_star4,
    /// without the underscore the numeral series uses.
    /// </summary>
    public const string IconUtilPeopleStar1 = "util_people_star1";
    public const string IconUtilPeopleStar2 = "util_people_star2";
    public const string IconUtilPeopleStar3 = "util_people_star3";
    public const string IconUtilPeopleStar4 = "util_people_star4";
    public const string IconUtilQuestion = "util_question";
    public const string IconUtilRaveButton = "util_rave_button";
    public const string IconUtilRaveButtonAssailant = "util_rave_button_assailant";
    public const string IconUtilRaveButtonFire = "util_rave_button_fire";
    public const string IconUtilShippingbox = "util_shippingbox";
    public const string IconUtilSignlanguage = "util_signlanguage";
    /// <summary>
    /// Single-letter site names, A to D, interleave with word names because the list is
    /// alphabetical: IconUtilSiteA precedes IconUtilSiteAlert, and IconUtilSiteB precedes
    /// IconUtilSiteBiomonitor. Each letter becomes a lower-case value, as in util_site_a.
    /// </summary>
    public const string IconUtilSiteA = "util_site_a";
    public const string IconUtilSiteAlert = "util_site_alert";
    public const string IconUtilSiteB = "util_site_b";
    public const string IconUtilSiteBiomonitor = "util_site_biomonitor";
    public const string IconUtilSiteBridge = "util_site_bridge";
    public const string IconUtilSiteBuilding = "util_site_building";
    public const string IconUtilSiteBurglary = "util_site_burglary";
    public const string IconUtilSiteC = "util_site_c";
    public const string IconUtilSiteCamera = "util_site_camera";
    /// <summary>
    /// The site camera values repeat the tails of the ic_camera_ values under util_site_camera_,
    /// for example util_site_camera_ptz against ic_camera_ptz. The two prefixes name different
    /// files, and both keep the digit joined in 3head and 4head.
    /// </summary>
    public const string IconUtilSiteCamera3Head = "util_site_camera_3head";
    public const string IconUtilSiteCamera4Head = "util_site_camera_4head";
    public const string IconUtilSiteCameraBullet = "util_site_camera_bullet";
    public const string IconUtilSiteCameraDome = "util_site_camera_dome";
    public const string IconUtilSiteCameraFisheye = "util_site_camera_fisheye";
    public const string IconUtilSiteCameraMount = "util_site_camera_mount";
    public const string IconUtilSiteCameraPtz = "util_site_camera_ptz";
    public const string IconUtilSiteCounterfeit = "util_site_counterfeit";
    public const string IconUtilSiteCourt = "util_site_court";
    public const string IconUtilSiteCrossingguard = "util_site_crossingguard";
    public const string IconUtilSiteD = "util_site_d";
    public const string IconUtilSiteDashboard = "util_site_dashboard";
    public const string IconUtilSiteDisturbance = "util_site_disturbance";
    public const string IconUtilSiteDrugs = "util_site_drugs";
    public const string IconUtilSiteFamilyOffense = "util_site_family_offense";
    public const string IconUtilSiteFishing = "util_site_fishing";
    public const string IconUtilSiteFloorplan = "util_site_floorplan";
    public const string IconUtilSiteForgery = "util_site_forgery";
    public const string IconUtilSiteFuel = "util_site_fuel";
    public const string IconUtilSiteGangActivity = "util_site_gang_activity";
    public const string IconUtilSiteGraffiti = "util_site_graffiti";
    public const string IconUtilSiteGunshot = "util_site_gunshot";
    public const string IconUtilSiteHelipad = "util_site_helipad";
    public const string IconUtilSiteHunting = "util_site_hunting";
    public const string IconUtilSiteJail = "util_site_jail";
    public const string IconUtilSiteLarceny = "util_site_larceny";
    public const string IconUtilSiteNoentry = "util_site_noentry";
    public const string IconUtilSiteOutline = "util_site_outline";
    public const string IconUtilSitePower = "util_site_power";
    public const string IconUtilSitePublicworks = "util_site_publicworks";
    public const string IconUtilSiteRailroad = "util_site_railroad";
    public const string IconUtilSiteReactor = "util_site_reactor";
    public const string IconUtilSiteRoad = "util_site_road";
    public const string IconUtilSiteRoadclosure = "util_site_roadclosure";
    public const string IconUtilSiteRoadwork = "util_site_roadwork";
    public const string IconUtilSiteSatellite = "util_site_satellite";
    public const string IconUtilSiteSearch = "util_site_search";
    public const string IconUtilSiteShelter = "util_site_shelter";
    public const string IconUtilSiteShotdetection = "util_site_shotdetection";
    public const string IconUtilSiteShotspotter = "util_site_shotspotter";
    public const string IconUtilSiteStolenvehicle = "util_site_stolenvehicle";
    public const string IconUtilSiteStop = "util_site_stop";
    public const string IconUtilSiteStopsign = "util_site_stopsign";
    public const string IconUtilSiteSuspicious = "util_site_suspicious";
    public const string IconUtilSiteTower = "util_site_tower";
    public const string IconUtilSiteToxicEvent = "util_site_toxic_event";
    public const string IconUtilSiteToxutilEvent = "util_site_toxutil_event";
    public const string IconUtilSiteTrafficlight = "util_site_trafficlight";
    public const string IconUtilSiteTrafficstop = "util_site_trafficstop";
    public const string IconUtilSiteVandalism = "util_site_vandalism";
    public const string IconUtilSiteVehicleimpact = "util_site_vehicleimpact";
    public const string IconUtilSiteVehicleImpact = "util_site_vehicle_impact";
    /// <summary>
    /// The video analytic pair has the same shape. IconUtilSiteVideoanalytic holds
    /// util_site_videoanalytic and IconUtilSiteVideoAnalytic holds util_site_video_analytic. Code
    /// completion may offer either name, and each gives its own file.
    /// </summary>
    public const string IconUtilSiteVideoanalytic = "util_site_videoanalytic";
    public const string IconUtilSiteVideoAnalytic = "util_site_video_analytic";
    public const string IconUtilSiteWaterlevel = "util_site_waterlevel";
    public const string IconUtilSiteWeaponsoffence = "util_site_weaponsoffence";
    public const string IconUtilSiteWeaponsoffense = "util_site_weaponsoffense";
    public const string IconUtilStdCamera = "util_std_camera";
    public const string IconUtilStungun = "util_stungun";
    public const string IconUtilSuspect = "util_suspect";
    public const string IconUtilUnitAirplane = "util_unit_airplane";
    public const string IconUtilUnitBicycle = "util_unit_bicycle";
    public const string IconUtilUnitBoat = "util_unit_boat";
    public const string IconUtilUnitBoatPump = "util_unit_boat_pump";
    public const string IconUtilUnitBulldozer = "util_unit_bulldozer";
    public const string IconUtilUnitBus = "util_unit_bus";
    public const string IconUtilUnitCar = "util_unit_car";
    public const string IconUtilUnitCommander = "util_unit_commander";
    public const string IconUtilUnitContainertruck = "util_unit_containertruck";
    public const string IconUtilUnitCrane = "util_unit_crane";
    public const string IconUtilUnitDown = "util_unit_down";
    public const string IconUtilUnitDumptruck = "util_unit_dumptruck";
    public const string IconUtilUnitEmergencymgmt = "util_unit_emergencymgmt";
    public const string IconUtilUnitEms = "util_unit_ems";
    /// <summary>
    /// IconUtilUnitFireEngine and IconUtilUnitFiretruck are separate values, util_unit_fire_engine
    /// and util_unit_firetruck. The capital splits engine off from fire, while truck stays joined
    /// to it.
    /// </summary>
    public const string IconUtilUnitFireEngine = "util_unit_fire_engine";
    public const string IconUtilUnitFiretruck = "util_unit_firetruck";
    public const string IconUtilUnitGarbage = "util_unit_garbage";
    public const string IconUtilUnitHeavyrescue = "util_unit_heavyrescue";
    public const string IconUtilUnitHelicopter = "util_unit_helicopter";
    /// <summary>
    /// Digits that follow letters stay joined to them: IconUtilUnitK9 is util_unit_k9 and
    /// IconUtilUnitO2 is util_unit_o2, with no underscore before the digit.
    /// </summary>
    public const string IconUtilUnitK9 = "util_unit_k9";
    public const string IconUtilUnitMotorcycle = "util_unit_motorcycle";
    public const string IconUtilUnitO2 = "util_unit_o2";
    public const string IconUtilUnitParksRec = "util_unit_parks_rec";
    public const string IconUtilUnitPepperspray = "util_unit_pepperspray";
    public const string IconUtilUnitPickuptruck = "util_unit_pickuptruck";
    /// <summary>
    /// The police car has a base value and three variants, each appending one word: _cover, _siren
    /// and _surveillance. So util_unit_policecar_siren extends util_unit_policecar.
    /// </summary>
    public const string IconUtilUnitPolicecar = "util_unit_policecar";
    public const string IconUtilUnitPolicecarCover = "util_unit_policecar_cover";
    public const string IconUtilUnitPolicecarSiren = "util_unit_policecar_siren";
    public const string IconUtilUnitPolicecarSurveillance = "util_unit_policecar_surveillance";
    public const string IconUtilUnitPump = "util_unit_pump";
    public const string IconUtilUnitRadiation = "util_unit_radiation";
    public const string IconUtilUnitRadio = "util_unit_radio";
    public const string IconUtilUnitRunning = "util_unit_running";
    public const string IconUtilUnitSecurity = "util_unit_security";
    public const string IconUtilUnitSmartphone = "util_unit_smartphone";
    public const string IconUtilUnitSuv = "util_unit_suv";
    public const string IconUtilUnitSwat = "util_unit_swat";
    public const string IconUtilUnitTablet = "util_unit_tablet";
    public const string IconUtilUnitTaxi = "util_unit_taxi";
    public const string IconUtilUnitTrain = "util_unit_train";
    public const string IconUtilUnitUav = "util_unit_uav";
    public const string IconUtilUnitUtility = "util_unit_utility";
    public const string IconUtilUnitVan = "util_unit_van";
    public const string IconUtilUnitVestpierce = "util_unit_vestpierce";
    public const string IconUtilUnitWalking = "util_unit_walking";
    /// <summary>
    /// Values return to ic_ here, so IconVehicle is ic_vehicle. Because the list is ordered by
    /// constant name, this entry follows the whole IconUtil block even though its prefix differs
    /// from the block's.
    /// </summary>
    public const string IconVehicle = "ic_vehicle";
    public const string IconVideo = "ic_video";
    public const string IconVideoFilm = "ic_video_film";
    public const string IconVideoNight = "ic_video_night";
    public const string IconVideoRedaction = "ic_video_redaction";
    public const string IconVideoSecure = "ic_video_secure";
    public const string IconVideoSettings = "ic_video_settings";
    public const string IconViewCollapse = "ic_view_collapse";
    public const string IconViewcontrolCondensed = "ic_viewcontrol_condensed";
    public const string IconViewcontrolDefault = "ic_viewcontrol_default";
    public const string IconViewExpand = "ic_view_expand";
    public const string IconVisibilityOff = "ic_visibility_off";
    public const string IconVisibilityOn = "ic_visibility_on";
    public const string IconVoiceAssist = "ic_voice_assist";
    /// <summary>
    /// IconVox is the base, ic_vox, and only an off form follows it, ic_vox_off. As with many pairs
    /// here, the on state is the plain value.
    /// </summary>
    public const string IconVox = "ic_vox";
    public const string IconVoxOff = "ic_vox_off";
    public const string IconVp = "ic_vp";
    public const string IconVrsm = "ic_vrsm";
    public const string IconWarning = "ic_warning";
    public const string IconWarrant = "ic_warrant";
    public const string IconWatch = "ic_watch";
    public const string IconWave5kAudio = "ic_wave5k_audio";
    public const string IconWave5kText = "ic_wave5k_text";
    public const string IconWaypoint = "ic_waypoint";
    public const string IconWifiLevel0 = "ic_wifi level_0";
    public const string IconWifiLevel1 = "ic_wifi level_1";
    public const string IconWifiLevel2 = "ic_wifi level_2";
    public const string IconWifiLevel3 = "ic_wifi level_3";
    public const string IconWifiLevel4 = "ic_wifi level_4";
    public const string IconWildcard = "ic_wildcard";
    public const string IconWildcardInactive = "ic_wildcard_inactive";
    public const string IconWildcardUnknown = "ic_wildcard_unknown";
    public const string IconWorkflow = "ic_workflow";
    public const string IconWorld = "ic_world";
    public const string IconWorldOffline = "ic_world_offline";
    public const string IconWww = "ic_www";
    /// <summary>
    /// The zone values pair a base with an off form for interest and for patrol, as in
    /// ic_zone_patrol and ic_zone_patrol_off, and IconZoneFilter stands alone. The exclusion patrol
    /// pair earlier in the list has the same base and _off shape under ic_exclusion_patrol.
    /// </summary>
    public const string IconZoneFilter = "ic_zone_filter";
    public const string IconZoneOfInterest = "ic_zone_of_interest";
    public const string IconZoneOfInterestOff = "ic_zone_of_interest_off";
    public const string IconZonePatrol = "ic_zone_patrol";
    public const string IconZonePatrolOff = "ic_zone_patrol_off";
    /// <summary>
    /// The zoom trio, ic_zoom, ic_zoom_in and ic_zoom_out, closes the list. A new name that sorts
    /// after ZoomOut would go last.
    /// </summary>
    public const string IconZoom = "ic_zoom";
    public const string IconZoomIn = "ic_zoom_in";
    public const string IconZoomOut = "ic_zoom_out";
}
