/*
 * Maps C# field names to icon file base names, so callers pick an icon by a named constant instead
 * of typing a literal string. The class is static and holds only const string fields, so it has no
 * state, needs no setup and has no call order. Each use of a field is fixed as a literal in the
 * calling assembly when that assembly compiles. No value includes a folder or a file extension.
 * Most values start with ic_ or util_, and the fields appear in case-insensitive order of their
 * names, not of their values.
 */
namespace Pelravel.Responder.Infrastructure.Util.Icons
{
    /// <summary>
    /// Files names of the icons.
    /// </summary>
    public static class IconFileNames
    {
        /// <summary>
        /// Each field name is Icon followed by the words of the value after its prefix, in
        /// PascalCase with the separators dropped, so "ic_2d" becomes Icon2D. Because these are
        /// const fields, a changed value reaches an already built caller only after that caller is
        /// recompiled. Renaming a field breaks every caller that uses the old name.
        /// </summary>
        public const string Icon2D = "ic_2d";
        public const string Icon3D = "ic_3d";
        public const string IconAbandonedPsap = "ic_abandoned_psap";
        public const string IconActivitylog = "ic_activitylog";
        public const string IconActualsize = "ic_actualsize";
        /// <summary>
        /// The add names share the ic_add stem, but each one is a separate file. ic_add_remove and
        /// ic_add_to_queue are single names, not the plain add icon joined with another file.
        /// </summary>
        public const string IconAdd = "ic_add";
        public const string IconAddRemove = "ic_add_remove";
        public const string IconAddTask = "ic_add_task";
        public const string IconAddToQueue = "ic_add_to_queue";
        /// <summary>
        /// This value has no ic_ prefix, so the Icon at the start of the field name matches nothing
        /// in the file name. A search for ic_agency finds the agency building entry on the next
        /// line but not this one.
        /// </summary>
        public const string IconAgencyBadgeBlank = "agency_badge_blank";
        public const string IconAgencyBuilding = "ic_agency_building";
        public const string IconAlertInline = "ic_alert_inline";
        public const string IconAll = "ic_all";
        public const string IconAppearanceSearch = "ic_appearance_search";
        /// <summary>
        /// The three app service names differ only in their ending: none, _cancel or _pending. Code
        /// that chooses one by state has to map each state to its own field, because other families
        /// in this class end in other words, such as _released or _error.
        /// </summary>
        public const string IconAppService = "ic_app_service";
        public const string IconAppServiceCancel = "ic_app_service_cancel";
        public const string IconAppServicePending = "ic_app_service_pending";
        public const string IconArrowDown = "ic_arrow_down";
        public const string IconArrowLeft = "ic_arrow_left";
        public const string IconArrowRight = "ic_arrow_right";
        /// <summary>
        /// IconArrowSort and IconArrowSortUp sit between the right and up arrows because the fields
        /// are ordered by name without regard to case. There is no ArrowSortDown entry here.
        /// </summary>
        public const string IconArrowSort = "ic_arrow_sort";
        public const string IconArrowSortUp = "ic_arrow_sort_up";
        public const string IconArrowUp = "ic_arrow_up";
        public const string IconAssociation = "ic_association";
        public const string IconAsterisk = "ic_asterisk";
        public const string IconAsteriskStandard = "ic_asterisk_standard";
        /// <summary>
        /// ic_attach_file and ic_attachment are separate files with different stems. The
        /// ic_attachment_ entries that follow add a media kind, such as location, picture, video or
        /// voicenote, to the second stem only.
        /// </summary>
        public const string IconAttachFile = "ic_attach_file";
        public const string IconAttachment = "ic_attachment";
        public const string IconAttachmentLocation = "ic_attachment_location";
        public const string IconAttachmentPicture = "ic_attachment_picture";
        public const string IconAttachmentVideo = "ic_attachment_video";
        public const string IconAttachmentVoicenote = "ic_attachment_voicenote";
        public const string IconAudioBluetooth = "ic_audio_bluetooth";
        public const string IconAudioControl = "ic_audio_control";
        public const string IconAudioDeafen = "ic_audio_deafen";
        public const string IconAudioDeafenOff = "ic_audio_deafen_off";
        public const string IconAudioDropdown = "ic_audio_dropdown";
        /// <summary>
        /// HAC is in capitals in this value, while its neighbours are all lowercase. A lookup that
        /// lowercases names first would ask for ic_audio_hac and miss this file on a case-sensitive
        /// store.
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
        /// The numbered mute entries are ordered 10, 1, 5 because the field names are compared as
        /// text. After Speaker1, the character 0 comes before the letter M, so numeric order is not
        /// kept.
        /// </summary>
        public const string IconAudioSpeaker10Mute = "ic_audio_speaker_10_mute";
        public const string IconAudioSpeaker1Mute = "ic_audio_speaker_1_mute";
        public const string IconAudioSpeaker5Mute = "ic_audio_speaker_5_mute";
        /// <summary>
        /// The speaker names cover low, mid, mute, null, off, on and the high_off form on this
        /// line. There is no plain ic_audio_speaker_high value, so a volume-to-icon mapping cannot
        /// build a high name by adding a level word.
        /// </summary>
        public const string IconAudioSpeakerHighOff = "ic_audio_speaker_high_off";
        public const string IconAudioSpeakerLow = "ic_audio_speaker_low";
        public const string IconAudioSpeakerMid = "ic_audio_speaker_mid";
        public const string IconAudioSpeakerMute = "ic_audio_speaker_mute";
        public const string IconAudioSpeakerNull = "ic_audio_speaker_null";
        public const string IconAudioSpeakerOff = "ic_audio_speaker_off";
        public const string IconAudioSpeakerOn = "ic_audio_speaker_on";
        /// <summary>
        /// autoswitchnetwork is one unbroken word in the value, so the field name capitalizes only
        /// its first letter. The disabled entry adds one segment to that same stem.
        /// </summary>
        public const string IconAutoswitchnetwork = "ic_autoswitchnetwork";
        public const string IconAutoswitchnetworkDisabled = "ic_autoswitchnetwork_disabled";
        public const string IconAvatar = "ic_avatar";
        /// <summary>
        /// AVL is in capitals in this value, and the field name keeps that casing. IconAvatar sorts
        /// just before this entry because, once case is ignored, a-v-a comes before a-v-l.
        /// </summary>
        public const string IconAVLAvailable = "ic_AVL_available";
        public const string IconAVLUnavailable = "ic_AVL_unavailable";
        /// <summary>
        /// The step variants that follow sort 10, 30, 5 for the same text-order reason as the mute
        /// levels. Each step sits after an underscore in the value, as in ic_back_10, and the
        /// forward entries further down repeat the same three steps.
        /// </summary>
        public const string IconBack = "ic_back";
        public const string IconBack10 = "ic_back_10";
        public const string IconBack30 = "ic_back_30";
        public const string IconBack5 = "ic_back_5";
        public const string IconBackspace = "ic_backspace";
        public const string IconBadgeNew = "ic_badge_new";
        public const string IconBaseIntercom = "ic_base_intercom";
        /// <summary>
        /// The _1 variants put an underscore before the digit in the value (ic_base_main_a_1), and
        /// the field name drops it. IconBaseMainA1 therefore cannot be turned back into its file
        /// name by splitting at capital letters alone.
        /// </summary>
        public const string IconBaseMainA = "ic_base_main_a";
        public const string IconBaseMainA1 = "ic_base_main_a_1";
        public const string IconBaseMainS = "ic_base_main_s";
        public const string IconBaseMainS1 = "ic_base_main_s_1";
        /// <summary>
        /// Battery levels 0 to 4 are five separate files, and ic_battery_low is a sixth name, not
        /// one of the numbered levels. A caller that builds ic_battery_ plus a number gets a name
        /// with no entry here for any level outside 0 to 4, for example 5.
        /// </summary>
        public const string IconBattery0 = "ic_battery_0";
        public const string IconBattery1 = "ic_battery_1";
        public const string IconBattery2 = "ic_battery_2";
        public const string IconBattery3 = "ic_battery_3";
        public const string IconBattery4 = "ic_battery_4";
        public const string IconBatteryLow = "ic_battery_low";
        public const string IconBicycle = "ic_bicycle";
        public const string IconBoat = "ic_boat";
        /// <summary>
        /// Most redaction names put the word redaction last, like body_worn_redaction here. The
        /// ic_redaction_ entries further down put it first, so the redaction files are spread
        /// through the class instead of grouped together.
        /// </summary>
        public const string IconBodyWornRedaction = "ic_body_worn_redaction";
        public const string IconBold = "ic_bold";
        public const string IconBooking = "ic_booking";
        public const string IconBookmark = "ic_bookmark";
        /// <summary>
        /// The bookmark actions add_mark, next, previous and remove_mark each extend the plain
        /// ic_bookmark stem by one segment. They are separate files and do not share a state
        /// suffix.
        /// </summary>
        public const string IconBookmarkAddMark = "ic_bookmark_add_mark";
        public const string IconBookmarkNext = "ic_bookmark_next";
        public const string IconBookmarkPrevious = "ic_bookmark_previous";
        public const string IconBookmarkRemoveMark = "ic_bookmark_remove_mark";
        public const string IconBrightness = "ic_brightness";
        public const string IconBulletList = "ic_bullet_list";
        public const string IconBus = "ic_bus";
        public const string IconCalendar = "ic_calendar";
        /// <summary>
        /// The call names form the largest ic_ family in this part of the class. Each state word,
        /// such as end, error, hold, pending, released or ringing, is its own file, and incoming
        /// and outgoing each also have a _phone form.
        /// </summary>
        public const string IconCall = "ic_call";
        public const string IconCallEnd = "ic_call_end";
        public const string IconCallError = "ic_call_error";
        public const string IconCallHighpriority = "ic_call_highpriority";
        public const string IconCallHold = "ic_call_hold";
        public const string IconCallIncoming = "ic_call_incoming";
        public const string IconCallIncomingPhone = "ic_call_incoming_phone";
        public const string IconCallOutgoing = "ic_call_outgoing";
        public const string IconCallOutgoingPhone = "ic_call_outgoing_phone";
        public const string IconCallPending = "ic_call_pending";
        public const string IconCallReleased = "ic_call_released";
        public const string IconCallRinging = "ic_call_ringing";
        public const string IconCallRtt = "ic_call_rtt";
        /// <summary>
        /// ic_call_rtt_released and ic_call_rtt_tty_release, two lines apart, end in different
        /// words. The TTY name therefore cannot be built by inserting _tty into the plain RTT
        /// released name.
        /// </summary>
        public const string IconCallRttReleased = "ic_call_rtt_released";
        public const string IconCallRttTty = "ic_call_rtt_tty";
        public const string IconCallRttTtyRelease = "ic_call_rtt_tty_release";
        public const string IconCallSecure = "ic_call_secure";
        public const string IconCallTransfer = "ic_call_transfer";
        public const string IconCamera = "ic_camera";
        /// <summary>
        /// The head count is written as one segment in the value (3head), and the field name shows
        /// it as 3Head. The site camera entries near the end repeat this spelling under the
        /// util_site_ prefix.
        /// </summary>
        public const string IconCamera3Head = "ic_camera_3head";
        public const string IconCamera4Head = "ic_camera_4head";
        public const string IconCameraBarcode = "ic_camera_barcode";
        public const string IconCameraBodyworn = "ic_camera_bodyworn";
        public const string IconCameraBullet = "ic_camera_bullet";
        public const string IconCameraDome = "ic_camera_dome";
        public const string IconCameraFisheye = "ic_camera_fisheye";
        public const string IconCameraMobile = "ic_camera_mobile";
        /// <summary>
        /// Error and play variants exist for the mobile and PTZ cameras. The mount camera has only
        /// a play variant, so code that adds an error suffix for every camera kind finds no mount
        /// entry.
        /// </summary>
        public const string IconCameraMobileError = "ic_camera_mobile_error";
        public const string IconCameraMobilePlay = "ic_camera_mobile_play";
        public const string IconCameraMount = "ic_camera_mount";
        public const string IconCameraMountPlay = "ic_camera_mount_play";
        public const string IconCameraNa = "ic_camera_na";
        public const string IconCameraPtz = "ic_camera_ptz";
        public const string IconCameraPtzError = "ic_camera_ptz_error";
        public const string IconCameraPtzPlay = "ic_camera_ptz_play";
        public const string IconCameraQr = "ic_camera_qr";
        public const string IconCameraReverse = "ic_camera_reverse";
        public const string IconCameraStream = "ic_camera_stream";
        public const string IconCameraVehicle = "ic_camera_vehicle";
        public const string IconCaptureAddMark = "ic_capture_add_mark";
        /// <summary>
        /// ic_car and the other plain vehicle names here, such as bicycle, boat, bus, cargotruck
        /// and motorcycle, also exist under util_unit_ near the end. Those are separate files with
        /// a different prefix.
        /// </summary>
        public const string IconCar = "ic_car";
        public const string IconCards = "ic_cards";
        public const string IconCardsAll = "ic_cards_all";
        public const string IconCargotruck = "ic_cargotruck";
        public const string IconCenterLocation = "ic_center_location";
        public const string IconCentralisedLogging = "ic_centralised_logging";
        public const string IconChain = "ic_chain";
        public const string IconChainOff = "ic_chain_off";
        /// <summary>
        /// The channel knob and channel marker each have one variant, _lock and _off. These do not
        /// follow the same ending, so the lock and off forms cannot be swapped between the two
        /// stems.
        /// </summary>
        public const string IconChannelKnob = "ic_channel_knob";
        public const string IconChannelKnobLock = "ic_channel_knob_lock";
        public const string IconChannelMarker = "ic_channel_marker";
        public const string IconChannelMarkerOff = "ic_channel_marker_off";
        public const string IconCheck = "ic_check";
        /// <summary>
        /// The three checkbox states, checked, half and unchecked, are separate files. A tri-state
        /// control picks among these three fields and does not combine two images.
        /// </summary>
        public const string IconCheckboxChecked = "ic_checkbox_checked";
        public const string IconCheckboxHalf = "ic_checkbox_half";
        public const string IconCheckboxUnchecked = "ic_checkbox_unchecked";
        public const string IconChevronDown = "ic_chevron_down";
        public const string IconChevronLeft = "ic_chevron_left";
        public const string IconChevronRight = "ic_chevron_right";
        public const string IconChevronUp = "ic_chevron_up";
        /// <summary>
        /// circle_dark and circle_light have no prefix at all, unlike the ic_ entries around them.
        /// Their field names still begin with Icon, as every field in this class does.
        /// </summary>
        public const string IconCircleDark = "circle_dark";
        public const string IconCircleLight = "circle_light";
        public const string IconCitation = "ic_citation";
        public const string IconCivil = "ic_civil";
        public const string IconClipRedaction = "ic_clip_redaction";
        public const string IconClock = "ic_clock";
        /// <summary>
        /// The cloud states check, error, paused, sync, upload and waiting are six separate files
        /// with no plain ic_cloud entry. A caller has to map each state to one of these fields.
        /// </summary>
        public const string IconCloudCheck = "ic_cloud_check";
        public const string IconCloudError = "ic_cloud_error";
        public const string IconCloudPaused = "ic_cloud_paused";
        public const string IconCloudSync = "ic_cloud_sync";
        public const string IconCloudUpload = "ic_cloud_upload";
        public const string IconCloudWaiting = "ic_cloud_waiting";
        public const string IconCobaltLight = "ic_cobalt_light";
        /// <summary>
        /// These two values use hyphens instead of underscores and no ic_ prefix, while the entry
        /// just above uses ic_ with underscores. All three share a word stem, so a search for the
        /// ic_ form alone finds only the first.
        /// </summary>
        public const string IconCobaltLogo = "cobalt-logo";
        public const string IconCobaltLogoHollow = "cobalt-logo-hollow";
        public const string IconCollapse = "ic_collapse";
        public const string IconCollapseLeft = "ic_collapse_left";
        public const string IconColor = "ic_color";
        public const string IconCommandcentralApp = "ic_commandcentral_app";
        /// <summary>
        /// This value keeps a hyphen that the field name drops, so IconCommandLine maps to
        /// ic_command-line and not ic_command_line. Sorted by value, it would come before the entry
        /// above it, because a hyphen sorts before c. Sorted by field name, as here, it comes
        /// after.
        /// </summary>
        public const string IconCommandLine = "ic_command-line";
        public const string IconConnections = "ic_connections";
        /// <summary>
        /// Contact pictures come in dark and light forms and in forms for broadcast, enterprise,
        /// group, incident, org and radio. Each is a distinct file under the ic_contact_picture_
        /// stem.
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
        /// ic_contacts_group_add on this line and ic_contacts_groups_add two lines down differ by
        /// one letter and are separate files. Choosing the field, not a hand-typed string, is what
        /// selects the intended one.
        /// </summary>
        public const string IconContactsGroupAdd = "ic_contacts_group_add";
        public const string IconContactsGroups = "ic_contacts_groups";
        public const string IconContactsGroupsAdd = "ic_contacts_groups_add";
        public const string IconContactsGroupsAvatar = "ic_contacts_groups_avatar";
        public const string IconContactsPeople = "ic_contacts_people";
        public const string IconContactsPeopleAdd = "ic_contacts_people_add";
        public const string IconContactsSecurity = "ic_contacts_security";
        public const string IconContactsSettings = "ic_contacts_settings";
        /// <summary>
        /// The converged entries cover active, change and error, with no plain ic_converged name.
        /// As with the cloud states, each state is reached only through its own field.
        /// </summary>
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
        /// <summary>
        /// IconDatabaseNew comes before IconDataGraph because the name comparison reaches b in
        /// Database before g in Graph. Sorted by value, ic_data_graph would come first, because the
        /// underscore sorts before b in ordinal order, which shows the class follows field names.
        /// </summary>
        public const string IconDashboard = "ic_dashboard";
        public const string IconDatabaseNew = "ic_database_new";
        public const string IconDataGraph = "ic_data_graph";
        public const string IconDataReport = "ic_data_report";
        public const string IconDataTable = "ic_data_table";
        public const string IconDateTime = "ic_date_time";
        public const string IconDes = "ic_des";
        public const string IconDetectionFace = "ic_detection_face";
        public const string IconDev = "ic_dev";
        /// <summary>
        /// ic_device_bodyworn is a different file from ic_camera_bodyworn in the camera group
        /// above. Neither name is derived from the other, so each must be chosen on purpose.
        /// </summary>
        public const string IconDeviceBodyworn = "ic_device_bodyworn";
        public const string IconDeviceRadionext = "ic_device_radionext";
        public const string IconDevops = "ic_devops";
        public const string IconDialpad = "ic_dialpad";
        public const string IconDiskdrive = "ic_diskdrive";
        public const string IconDispatch = "ic_dispatch";
        /// <summary>
        /// The door entries use closed and open as separate files, with no plain ic_door name.
        /// </summary>
        public const string IconDoorClosed = "ic_door_closed";
        public const string IconDoorOpen = "ic_door_open";
        public const string IconDormant = "ic_dormant";
        /// <summary>
        /// ic_download and ic_file_download further down are distinct files. The error and warning
        /// states on the next lines belong to the plain download stem only.
        /// </summary>
        public const string IconDownload = "ic_download";
        public const string IconDownloadError = "ic_download_error";
        public const string IconDownloadWarning = "ic_download_warning";
        public const string IconDpad2 = "ic_dpad_2";
        public const string IconDpad4 = "ic_dpad_4";
        public const string IconDraw = "ic_draw";
        public const string IconDrawTool = "ic_draw_tool";
        public const string IconDropArrow = "ic_drop_arrow";
        public const string IconDtmf = "ic_dtmf";
        public const string IconEagleview = "ic_eagleview";
        /// <summary>
        /// This value has a capital letter partway through its second word, while the field name
        /// writes that word in lowercase after its first letter. The field name does not show the
        /// value's casing, so copy the value exactly if it is ever needed as text.
        /// </summary>
        public const string IconEagleviewLogo = "ic_eagleView_logo";
        public const string IconEdit = "ic_edit";
        public const string IconEditCanvas = "ic_edit_canvas";
        public const string IconEmail = "ic_email";
        /// <summary>
        /// The emergency states acked, active, cancel, message and remote each map to their own
        /// file. The words acked and cancel appear again on the timeline entries further down, but
        /// those are different files.
        /// </summary>
        public const string IconEmergency = "ic_emergency";
        public const string IconEmergencyAcked = "ic_emergency_acked";
        public const string IconEmergencyActive = "ic_emergency_active";
        public const string IconEmergencyCancel = "ic_emergency_cancel";
        public const string IconEmergencyMessage = "ic_emergency_message";
        public const string IconEmergencyRemote = "ic_emergency_remote";
        public const string IconEmoji = "ic_emoji";
        /// <summary>
        /// This stem has a plain, a dark and a light file. This follows the dark and light pairs
        /// used by the contact pictures and circles above.
        /// </summary>
        public const string IconEmsignia = "ic_emsignia";
        public const string IconEmsigniaDark = "ic_emsignia_dark";
        public const string IconEmsigniaLight = "ic_emsignia_light";
        public const string IconEncryptAnalog = "ic_encrypt_analog";
        public const string IconEncryptKeyfail = "ic_encrypt_keyfail";
        /// <summary>
        /// ic_erase and ic_eraser differ by one trailing letter and are separate files.
        /// </summary>
        public const string IconErase = "ic_erase";
        public const string IconEraser = "ic_eraser";
        /// <summary>
        /// The error family has a plain form plus _low and _secondary variants. The system status
        /// entries near the end have their own error and error_secondary names, which are separate
        /// files.
        /// </summary>
        public const string IconError = "ic_error";
        public const string IconErrorLow = "ic_error_low";
        public const string IconErrorSecondary = "ic_error_secondary";
        public const string IconEvent = "ic_event";
        public const string IconEvidence = "ic_evidence";
        public const string IconEvidenceDigital = "ic_evidence_digital";
        public const string IconExclamationMark = "ic_exclamation_mark";
        /// <summary>
        /// Exclusion patrol comes as a base name and an _off name, with no _on form. Appending _on
        /// to this stem produces a name that is not in this class.
        /// </summary>
        public const string IconExclusionPatrol = "ic_exclusion_patrol";
        public const string IconExclusionPatrolOff = "ic_exclusion_patrol_off";
        public const string IconExpandDown = "ic_expand_down";
        public const string IconExpandRight = "ic_expand_right";
        public const string IconExport = "ic_export";
        public const string IconFallback = "ic_fallback";
        public const string IconFaq = "ic_faq";
        /// <summary>
        /// Toggle pairs in this class follow two patterns. Favorite, flag, light, mute and
        /// visibility have explicit _off and _on files. Exclusion patrol, flash, zone patrol and
        /// zone of interest have a bare base name plus _off. A caller cannot append _on to every
        /// base name.
        /// </summary>
        public const string IconFavoriteOff = "ic_favorite_off";
        public const string IconFavoriteOn = "ic_favorite_on";
        public const string IconFile = "ic_file";
        public const string IconFileCabinet = "ic_file_cabinet";
        public const string IconFileCheck = "ic_file_check";
        public const string IconFileDownload = "ic_file_download";
        /// <summary>
        /// Each filetype entry adds one format or kind word after ic_filetype_, and there is a
        /// separate unknown file. The list form has its own _add and _error variants.
        /// </summary>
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
        /// The filter names carry an sm segment before any state word (clear_sm, sm, sm_off). The
        /// state comes before sm for clear and after it for off, so the two spellings cannot be
        /// built by one rule.
        /// </summary>
        public const string IconFilterClearSm = "ic_filter_clear_sm";
        public const string IconFilterSm = "ic_filter_sm";
        public const string IconFilterSmOff = "ic_filter_sm_off";
        public const string IconFirmwareAssign = "ic_firmware_assign";
        public const string IconFlagOff = "ic_flag_off";
        public const string IconFlagOn = "ic_flag_on";
        public const string IconFlash = "ic_flash";
        public const string IconFlashOff = "ic_flash_off";
        public const string IconFloorplan = "ic_floorplan";
        public const string IconFolder = "ic_folder";
        public const string IconFolderAdd = "ic_folder_add";
        public const string IconFolderFavorites = "ic_folder_favorites";
        public const string IconFolderUpload = "ic_folder_upload";
        public const string IconFormatting = "ic_formatting";
        /// <summary>
        /// The forward steps match the back steps near the top of the class: 10, 30 and 5 in name
        /// order, each with its own file. A step with no entry, such as 15, has no name here.
        /// </summary>
        public const string IconForward = "ic_forward";
        public const string IconForward10 = "ic_forward_10";
        public const string IconForward30 = "ic_forward_30";
        public const string IconForward5 = "ic_forward_5";
        public const string IconFrequency = "ic_frequency";
        public const string IconFullscreen = "ic_fullscreen";
        /// <summary>
        /// IconFullVideo sorts after IconFullscreen because s comes before V once case is ignored.
        /// Its value uses an underscore (ic_full_video), while fullscreen is one word.
        /// </summary>
        public const string IconFullVideo = "ic_full_video";
        public const string IconGallery = "ic_gallery";
        public const string IconGalleryGrid = "ic_gallery_grid";
        public const string IconGalleryList = "ic_gallery_list";
        public const string IconGetStarted = "ic_get_started";
        public const string IconGlyphBullet = "ic_glyph_bullet";
        public const string IconGps = "ic_gps";
        public const string IconGpsBusy = "ic_gps_busy";
        /// <summary>
        /// Both values keep a hyphen inside their last segment (data-only, voice-only), which the
        /// field names drop. Code that splits file names at underscores sees data-only as a single
        /// word.
        /// </summary>
        public const string IconGroupsDataOnly = "ic_groups_data-only";
        public const string IconGroupsVoiceOnly = "ic_groups_voice-only";
        /// <summary>
        /// ic_gun here and util_gun in the util_ block are two files with different prefixes.
        /// Picking the wrong field refers to the other image.
        /// </summary>
        public const string IconGun = "ic_gun";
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
        public const string IconImageRedaction = "ic_image_redaction";
        /// <summary>
        /// The three in-app incident names share one stem and differ only in their last word. The
        /// util_ map, people and unit entries have their own fire, police and EMS names, which are
        /// different files.
        /// </summary>
        public const string IconInAppIncidentEms = "ic_in_app_incident_ems";
        public const string IconInAppIncidentFire = "ic_in_app_incident_fire";
        public const string IconInAppIncidentPolice = "ic_in_app_incident_police";
        public const string IconInCarRedaction = "ic_in_car_redaction";
        public const string IconIncident = "ic_incident";
        public const string IconIncidentAdd = "ic_incident_add";
        public const string IconIncidentAvatar = "ic_incident_avatar";
        /// <summary>
        /// The incoming pause and play pair is matched by an outgoing pause and play pair further
        /// down. The outgoing side also has an _picture_add name with no incoming counterpart.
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
        public const string IconKey = "ic_key";
        public const string IconKeyboard = "ic_keyboard";
        /// <summary>
        /// IconKeyRekey follows IconKeyboard because b comes before r once case is ignored. The
        /// key, keyboard, key_rekey and keyset values are four separate files.
        /// </summary>
        public const string IconKeyRekey = "ic_key_rekey";
        public const string IconKeyset = "ic_keyset";
        public const string IconKnife = "ic_knife";
        public const string IconLanguage = "ic_language";
        public const string IconLaptop = "ic_laptop";
        /// <summary>
        /// This value has neither ic_ nor util_ as its prefix and ends in capitals. It is matched
        /// only with that exact spelling and case.
        /// </summary>
        public const string IconLauncherCDM = "launcher_CDM";
        public const string IconLayers = "ic_layers";
        public const string IconLayoutChartBarHorizontal = "ic_layout_chart_bar_horizontal";
        public const string IconLayoutChartBarVertical = "ic_layout_chart_bar_vertical";
        public const string IconLayoutChartDonut = "ic_layout_chart_donut";
        public const string IconLayoutSettings = "ic_layout_settings";
        public const string IconLegend = "ic_legend";
        public const string IconLightOff = "ic_light_off";
        public const string IconLightOn = "ic_light_on";
        /// <summary>
        /// The value contains a plus sign, which a field name cannot hold, so it is dropped. If the
        /// name goes into a URL query string or form data, a literal plus is read back as a space
        /// under form encoding, so there it would need escaping as %2B.
        /// </summary>
        public const string IconLightsSirens = "ic_lights+sirens";
        public const string IconLightsSirensOn = "ic_lights+sirens_on";
        /// <summary>
        /// Line caps come as start and end forms for arrow and circle, plus one plain line. Line
        /// styles come as dash_2, dash_4 and a solid line. The digits are fixed parts of the file
        /// names and are not computed.
        /// </summary>
        public const string IconLinecapEndArrow = "ic_linecap_end_arrow";
        public const string IconLinecapEndCircle = "ic_linecap_end_circle";
        public const string IconLinecapLine = "ic_linecap_line";
        public const string IconLinecapStartArrow = "ic_linecap_start_arrow";
        public const string IconLinecapStartCircle = "ic_linecap_start_circle";
        public const string IconLinestyleDash2 = "ic_linestyle_dash_2";
        public const string IconLinestyleDash4 = "ic_linestyle_dash_4";
        public const string IconLinestyleLine = "ic_linestyle_line";
        public const string IconLinked = "ic_linked";
        public const string IconListArrowDown = "ic_list_arrow_down";
        public const string IconListArrowRight = "ic_list_arrow_right";
        public const string IconListGrip = "ic_list_grip";
        public const string IconListview = "ic_listview";
        /// <summary>
        /// The location stem has add, clear, me and pin variants. This is separate from the
        /// mylocation names further down, which use a different stem.
        /// </summary>
        public const string IconLocation = "ic_location";
        public const string IconLocationAdd = "ic_location_add";
        public const string IconLocationClear = "ic_location_clear";
        public const string IconLocationMe = "ic_location_me";
        public const string IconLocationPin = "ic_location_pin";
        /// <summary>
        /// Locks come in filled and hollow forms, each with closed and open. In the hollow pair,
        /// hollow comes before the state word in both the value and the field name.
        /// </summary>
        public const string IconLockClosed = "ic_lock_closed";
        public const string IconLockHollowClosed = "ic_lock_hollow_closed";
        public const string IconLockHollowOpen = "ic_lock_hollow_open";
        public const string IconLockOpen = "ic_lock_open";
        public const string IconMailRead = "ic_mail_read";
        public const string IconMailUnread = "ic_mail_unread";
        /// <summary>
        /// ic_map_dogwalk here and util_map_dogwalk in the util_ block share their last word but
        /// differ in prefix, so they are two files.
        /// </summary>
        public const string IconMapDogwalk = "ic_map_dogwalk";
        public const string IconMapMylocationDeselect = "ic_map_mylocation_deselect";
        public const string IconMapNorth = "ic_map_north";
        public const string IconMapping = "ic_mapping";
        /// <summary>
        /// Measure has a plain form and area and distance forms, each its own file under
        /// ic_measure.
        /// </summary>
        public const string IconMeasure = "ic_measure";
        public const string IconMeasureArea = "ic_measure_area";
        public const string IconMeasureDistance = "ic_measure_distance";
        /// <summary>
        /// The media controls have next and previous, forward and back, and frame_next and
        /// frame_previous pairs. These are separate files from the plain ic_forward, ic_back and
        /// ic_play entries elsewhere in the class.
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
        /// <summary>
        /// The menu stem has available, close, open and unavailable forms. The available and
        /// unavailable words match the AVL and status entries elsewhere, but those are separate
        /// files.
        /// </summary>
        public const string IconMenu = "ic_menu";
        public const string IconMenuAvailable = "ic_menu_available";
        public const string IconMenuClose = "ic_menu_close";
        public const string IconMenuOpen = "ic_menu_open";
        public const string IconMenuUnavailable = "ic_menu_unavailable";
        /// <summary>
        /// Three stems appear in this group, message_, messages_ and messaging_, and each is its
        /// own set of files. IconMessageList comes before IconMessagesError because l sorts before
        /// s.
        /// </summary>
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
        public const string IconMonitor = "ic_monitor";
        public const string IconMonitorError = "ic_monitor_error";
        public const string IconMonitorPerson = "ic_monitor_person";
        /// <summary>
        /// ic_more and ic_more_horizontal are two files, and the second adds only a direction word.
        /// </summary>
        public const string IconMore = "ic_more";
        public const string IconMoreHorizontal = "ic_more_horizontal";
        public const string IconMotorcycle = "ic_motorcycle";
        public const string IconMsel = "ic_msel";
        public const string IconMuteOff = "ic_mute_off";
        public const string IconMuteOn = "ic_mute_on";
        /// <summary>
        /// ic_mylocation and ic_mylocation_off are a base-and-off pair. The map-specific deselect
        /// form earlier uses the ic_map_ stem, and ic_location_me is a different file again.
        /// </summary>
        public const string IconMylocation = "ic_mylocation";
        public const string IconMylocationOff = "ic_mylocation_off";
        /// <summary>
        /// The turn-by-turn names use one joined word after ic_nav_, such as bearleft, forkright or
        /// uturn. The field names therefore capitalize only the first letter of that word, as in
        /// IconNavBearleft.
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
        /// The network stem has connect, error, off and settings variants, plus a separate signal
        /// group with off, on and on_error.
        /// </summary>
        public const string IconNetwork = "ic_network";
        public const string IconNetworkConnect = "ic_network_connect";
        public const string IconNetworkError = "ic_network_error";
        public const string IconNetworkOff = "ic_network_off";
        public const string IconNetworkSettings = "ic_network_settings";
        public const string IconNetworkSignalOff = "ic_network_signal_off";
        public const string IconNetworkSignalOn = "ic_network_signal_on";
        /// <summary>
        /// ic_network_signal_on_error extends the _on signal name, not the base network name. It is
        /// a different file from ic_network_error a few lines above.
        /// </summary>
        public const string IconNetworkSignalOnError = "ic_network_signal_on_error";
        public const string IconNfc = "ic_nfc";
        public const string IconNote = "ic_note";
        public const string IconNotification = "ic_notification";
        public const string IconNotificationOff = "ic_notification_off";
        public const string IconNotifyCallMissed = "ic_notify_call_missed";
        public const string IconNotifyMessagesMultiple = "ic_notify_messages_multiple";
        public const string IconNotifyMobilevpn = "ic_notify_mobilevpn";
        public const string IconNumberList = "ic_number_list";
        public const string IconOpen = "ic_open";
        public const string IconOutgoingPause = "ic_outgoing_pause";
        public const string IconOutgoingPictureAdd = "ic_outgoing_picture_add";
        public const string IconOutgoingPlay = "ic_outgoing_play";
        public const string IconOverlayPause = "ic_overlay_pause";
        public const string IconOverlayPlay = "ic_overlay_play";
        public const string IconOverlayRemove = "ic_overlay_remove";
        public const string IconPaginatedReport = "ic_paginated_report";
        /// <summary>
        /// Paging has a base name and abort, alias, history and send forms. Each is a separate file
        /// under ic_paging_.
        /// </summary>
        public const string IconPaging = "ic_paging";
        public const string IconPagingAbort = "ic_paging_abort";
        public const string IconPagingAlias = "ic_paging_alias";
        public const string IconPagingHistory = "ic_paging_history";
        public const string IconPagingSend = "ic_paging_send";
        public const string IconPan = "ic_pan";
        /// <summary>
        /// The panel names arrow, contract, dropdown, expand, grip, minimize and sort each add one
        /// word to ic_panel_. None of them is a state suffix of another.
        /// </summary>
        public const string IconPanelArrow = "ic_panel_arrow";
        public const string IconPanelContract = "ic_panel_contract";
        public const string IconPanelDropdown = "ic_panel_dropdown";
        public const string IconPanelExpand = "ic_panel_expand";
        public const string IconPanelGrip = "ic_panel_grip";
        public const string IconPanelMinimize = "ic_panel_minimize";
        public const string IconPanelSort = "ic_panel_sort";
        public const string IconParallelOps = "ic_parallel_ops";
        public const string IconPartition = "ic_partition";
        /// <summary>
        /// ic_patchmonitor and ic_ptt_patchmonitor in the PTT group are separate files whose stems
        /// differ only by the ptt segment.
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
        public const string IconPositionBottom = "ic_position_bottom";
        public const string IconPositionLeft = "ic_position_left";
        public const string IconPositionRight = "ic_position_right";
        public const string IconPositionTop = "ic_position_top";
        public const string IconPremises = "ic_premises";
        public const string IconPrinter = "ic_printer";
        /// <summary>
        /// Priorities 0 to 9 each have a numbered file. A level of 10, for example, has no
        /// ic_priority_10 here. The named priority files that follow (diagnostic, high, high_off,
        /// nd, p1, unknown) are separate names, not numbers.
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
        public const string IconPriorityDiagnostic = "ic_priority_diagnostic";
        public const string IconPriorityHigh = "ic_priority_high";
        public const string IconPriorityHighOff = "ic_priority_high_off";
        public const string IconPriorityNd = "ic_priority_nd";
        public const string IconPriorityP1 = "ic_priority_p1";
        public const string IconPriorityUnknown = "ic_priority_unknown";
        /// <summary>
        /// Privacy has a base form, an aes form and an _off form, with no _on form.
        /// </summary>
        public const string IconPrivacy = "ic_privacy";
        public const string IconPrivacyAes = "ic_privacy_aes";
        public const string IconPrivacyOff = "ic_privacy_off";
        /// <summary>
        /// The three progress states are written as single words after ic_progress_, so inprogress
        /// has no underscore inside it.
        /// </summary>
        public const string IconProgressDone = "ic_progress_done";
        public const string IconProgressInprogress = "ic_progress_inprogress";
        public const string IconProgressTodo = "ic_progress_todo";
        public const string IconProperty = "ic_property";
        /// <summary>
        /// The ptt_ names form the largest ic_ family. Each stem under it, such as channel,
        /// patchgroup, power or secure, is listed in field-name order, not grouped by meaning.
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
        /// The low power entry has a base name and both _off and _on forms, three files in all.
        /// Most toggles in this class have only two.
        /// </summary>
        public const string IconPttLowpower = "ic_ptt_lowpower";
        public const string IconPttLowpowerOff = "ic_ptt_lowpower_off";
        public const string IconPttLowpowerOn = "ic_ptt_lowpower_on";
        public const string IconPttMissed = "ic_ptt_missed";
        public const string IconPttNotification = "ic_ptt_notification";
        /// <summary>
        /// The patch group has a base form and clear, coded and mixed forms. The patch monitor on
        /// the line after them is a separate ptt_ name.
        /// </summary>
        public const string IconPttPatchgroup = "ic_ptt_patchgroup";
        public const string IconPttPatchgroupClear = "ic_ptt_patchgroup_clear";
        public const string IconPttPatchgroupCoded = "ic_ptt_patchgroup_coded";
        public const string IconPttPatchgroupMixed = "ic_ptt_patchgroup_mixed";
        public const string IconPttPatchmonitor = "ic_ptt_patchmonitor";
        /// <summary>
        /// Power levels come as high, medhigh, medlow and low, plus low_off. In field order they
        /// read High, Low, LowOff, Medhigh, Medlow, which is not the order of the levels.
        /// </summary>
        public const string IconPttPowerHigh = "ic_ptt_power_high";
        public const string IconPttPowerLow = "ic_ptt_power_low";
        public const string IconPttPowerLowOff = "ic_ptt_power_low_off";
        public const string IconPttPowerMedhigh = "ic_ptt_power_medhigh";
        public const string IconPttPowerMedlow = "ic_ptt_power_medlow";
        public const string IconPttPrivate = "ic_ptt_private";
        /// <summary>
        /// ic_ptt_radio_secure, ic_ptt_secure, ic_radio_secure and ic_call_secure are four
        /// different files that all end in secure. Each must be chosen by its own field.
        /// </summary>
        public const string IconPttRadioSecure = "ic_ptt_radio_secure";
        public const string IconPttRepeater = "ic_ptt_repeater";
        public const string IconPttResourcecall = "ic_ptt_resourcecall";
        public const string IconPttRsm = "ic_ptt_rsm";
        public const string IconPttScan = "ic_ptt_scan";
        public const string IconPttScanlist = "ic_ptt_scanlist";
        public const string IconPttSecure = "ic_ptt_secure";
        public const string IconPttSecureOff = "ic_ptt_secure_off";
        public const string IconPttSync = "ic_ptt_sync";
        public const string IconPttTalkgroup = "ic_ptt_talkgroup";
        public const string IconPttTalkgroupActivity = "ic_ptt_talkgroup_activity";
        public const string IconPttWave = "ic_ptt_wave";
        public const string IconPublicaddress = "ic_publicaddress";
        public const string IconPurgeRequest = "ic_purge_request";
        public const string IconQuickcallIi = "ic_quickcall_ii";
        public const string IconQuickVkb = "ic_quick_vkb";
        /// <summary>
        /// ic_radio_btn_check and ic_radio_check on the next lines differ only by the btn segment
        /// and are different files.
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
        /// <summary>
        /// Record has a plain form and incident and person forms, each its own file.
        /// </summary>
        public const string IconRecord = "ic_record";
        public const string IconRecordIncident = "ic_record_incident";
        public const string IconRecordPerson = "ic_record_person";
        /// <summary>
        /// The ic_redaction_ names put the kind after the word redaction (ai, full_frame, manual,
        /// project, smart). The other redaction files put it before.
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
        /// <summary>
        /// There is no bare ic_repeater value in this class. ic_ptt_repeater has a different stem,
        /// so these two do not form a pair by name.
        /// </summary>
        public const string IconRepeaterOff = "ic_repeater_off";
        public const string IconReply = "ic_reply";
        public const string IconResponseInhibit = "ic_response_inhibit";
        public const string IconRestore = "ic_restore";
        public const string IconRight = "ic_right";
        public const string IconRotate = "ic_rotate";
        public const string IconRotateObject = "ic_rotate_object";
        /// <summary>
        /// ic_route and ic_router differ by one trailing letter. Only the router stem has error and
        /// off forms.
        /// </summary>
        public const string IconRoute = "ic_route";
        public const string IconRoutePlan = "ic_route_plan";
        public const string IconRouter = "ic_router";
        public const string IconRouterError = "ic_router_error";
        public const string IconRouterOff = "ic_router_off";
        public const string IconSafety = "ic_safety";
        public const string IconSafetyOff = "ic_safety_off";
        public const string IconSave = "ic_save";
        /// <summary>
        /// The scissors pair is a base name and a _cancel form. cancel is used here where other
        /// toggles use off.
        /// </summary>
        public const string IconScissors = "ic_scissors";
        public const string IconScissorsCancel = "ic_scissors_cancel";
        public const string IconScreenshot = "ic_screenshot";
        public const string IconSearch = "ic_search";
        public const string IconSelectiveIntercom = "ic_selective_intercom";
        /// <summary>
        /// ic_send_sm ends in the same sm segment as the filter names. No plain ic_send value
        /// exists here.
        /// </summary>
        public const string IconSendSm = "ic_send_sm";
        /// <summary>
        /// The sense stem has add, group and user forms, and the add form has no group or user
        /// variant of its own.
        /// </summary>
        public const string IconSense = "ic_sense";
        public const string IconSenseAdd = "ic_sense_add";
        public const string IconSenseGroup = "ic_sense_group";
        public const string IconSenseUser = "ic_sense_user";
        public const string IconSensorsOff = "ic_sensors_off";
        public const string IconSensorsOn = "ic_sensors_on";
        public const string IconServer = "ic_server";
        public const string IconServerNode = "ic_server_node";
        public const string IconServerSetting = "ic_server_setting";
        /// <summary>
        /// ic_settings, ic_settings_advanced and ic_settings_menu are separate from the simpletouch
        /// settings menu entry a few lines down. That entry shares the settings_menu ending but has
        /// a different stem.
        /// </summary>
        public const string IconSettings = "ic_settings";
        public const string IconSettingsAdvanced = "ic_settings_advanced";
        public const string IconSettingsMenu = "ic_settings_menu";
        public const string IconShare = "ic_share";
        public const string IconSharedFrequency = "ic_shared_frequency";
        public const string IconShareInfo = "ic_share_info";
        public const string IconShareManager = "ic_share_manager";
        public const string IconShareWarning = "ic_share_warning";
        public const string IconShippingbox = "ic_shippingbox";
        public const string IconSignaling = "ic_signaling";
        public const string IconSignIn = "ic_sign_in";
        public const string IconSignOut = "ic_sign_out";
        public const string IconSimpletouchSettingsMenu = "ic_simpletouch_settings_menu";
        /// <summary>
        /// ic_site_counterfeit and ic_site_gunshot are the only site names with the ic_ prefix. The
        /// util_site_ entries near the end share these last words but are separate files.
        /// </summary>
        public const string IconSiteCounterfeit = "ic_site_counterfeit";
        public const string IconSiteGunshot = "ic_site_gunshot";
        public const string IconSmartGeneration = "ic_smart_generation";
        public const string IconSmartphone = "ic_smartphone";
        public const string IconSmartphoneError = "ic_smartphone_error";
        public const string IconSnapshotRedaction = "ic_snapshot_redaction";
        public const string IconSort = "ic_sort";
        /// <summary>
        /// AZ and ZA are in capitals in these values, while ic_sort and ic_sort_custom are
        /// lowercase, so exact case matters for these two. By field name, IconSortAZ comes before
        /// IconSortCustom because a sorts before c.
        /// </summary>
        public const string IconSortAZ = "ic_sort_AZ";
        public const string IconSortCustom = "ic_sort_custom";
        public const string IconSortZA = "ic_sort_ZA";
        public const string IconSpeakers = "ic_speakers";
        /// <summary>
        /// The status names available, donotdisturb, enroute, offline, pending, unavailable and
        /// unknown are each one joined word after ic_status_. That is why the field names
        /// capitalize only the first letter.
        /// </summary>
        public const string IconStatusAvailable = "ic_status_available";
        public const string IconStatusDonotdisturb = "ic_status_donotdisturb";
        public const string IconStatusEnroute = "ic_status_enroute";
        public const string IconStatusOffline = "ic_status_offline";
        public const string IconStatusPending = "ic_status_pending";
        public const string IconStatusUnavailable = "ic_status_unavailable";
        public const string IconStatusUnknown = "ic_status_unknown";
        public const string IconStop = "ic_stop";
        public const string IconStreet = "ic_street";
        public const string IconStreetIntersection = "ic_street_intersection";
        public const string IconStrikethrough = "ic_strikethrough";
        public const string IconSubscription = "ic_subscription";
        public const string IconSubsection = "ic_subsection";
        public const string IconSubtract = "ic_subtract";
        public const string IconSwitchnetwork = "ic_switchnetwork";
        /// <summary>
        /// The system status stem has error, error_secondary and warning forms. The pending form
        /// uses ic_system_pending, without the word status.
        /// </summary>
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
        /// <summary>
        /// This value has a space, not an underscore, between text and area, which sets it apart
        /// from the ic_text_ names on the next lines. Joining the words with underscores gives
        /// ic_text_area, which has no entry here.
        /// </summary>
        public const string IconTextArea = "ic_text area";
        public const string IconTextFileRedaction = "ic_text_file_redaction";
        public const string IconTextLabel = "ic_text_label";
        public const string IconTextLabelOn = "ic_text_label_on";
        /// <summary>
        /// The thickness names end in a single size letter, l, m or s. The field names sort them L,
        /// M, S, which is not size order.
        /// </summary>
        public const string IconThicknessL = "ic_thickness_l";
        public const string IconThicknessM = "ic_thickness_m";
        public const string IconThicknessS = "ic_thickness_s";
        public const string IconTileRemove = "ic_tile_remove";
        /// <summary>
        /// The timeline stem has acked, cancel and fill forms. acked and cancel repeat words from
        /// the emergency names, but these are timeline files.
        /// </summary>
        public const string IconTimeline = "ic_timeline";
        public const string IconTimelineAcked = "ic_timeline_acked";
        public const string IconTimelineCancel = "ic_timeline_cancel";
        public const string IconTimelineFill = "ic_timeline_fill";
        /// <summary>
        /// The toggle label names include emergency, off and on. Unlike the exclusion patrol
        /// pattern, this stem has explicit _off and _on files and no base name.
        /// </summary>
        public const string IconTogglelabelEmergency = "ic_togglelabel_emergency";
        public const string IconTogglelabelOff = "ic_togglelabel_off";
        public const string IconTogglelabelOn = "ic_togglelabel_on";
        public const string IconTones = "ic_tones";
        public const string IconTonesOff = "ic_tones_off";
        public const string IconToolbar = "ic_toolbar";
        public const string IconTop = "ic_top";
        /// <summary>
        /// Tower has a base name and multisite, off, settings and subsite forms. Only off is a
        /// state suffix among them.
        /// </summary>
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
        /// <summary>
        /// ic_uav has control, control_settings and down forms. util_unit_uav in the unit group is
        /// a separate file with a different prefix.
        /// </summary>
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
        /// From here to the last util_unit_ entry, the values use the util_ prefix instead of ic_,
        /// and the field names show it as IconUtil. Several stems here also exist under ic_ above,
        /// such as gun, language and dogwalk, as separate files.
        /// </summary>
        public const string IconUtilAddressbook = "util_addressbook";
        public const string IconUtilAnkleMonitor = "util_ankle_monitor";
        public const string IconUtilExclamation = "util_exclamation";
        public const string IconUtilGun = "util_gun";
        public const string IconUtilHandcuffs = "util_handcuffs";
        public const string IconUtilInfo = "util_info";
        public const string IconUtilLanguage = "util_language";
        /// <summary>
        /// These two values end in digits directly after util_map_. The field names carry the
        /// digits unchanged after IconUtilMap.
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
        public const string IconUtilMapCommandpost = "util_map_commandpost";
        public const string IconUtilMapCompressedgas = "util_map_compressedgas";
        public const string IconUtilMapCorrosive = "util_map_corrosive";
        public const string IconUtilMapCross = "util_map_cross";
        public const string IconUtilMapCustoms = "util_map_customs";
        public const string IconUtilMapDemolition = "util_map_demolition";
        public const string IconUtilMapDining = "util_map_dining";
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
        public const string IconUtilMapI = "util_map_i";
        public const string IconUtilMapInformation = "util_map_information";
        /// <summary>
        /// Several map names come in a plain form and an _incoming form: landline, phase1, phase2,
        /// sms, telematics, unknowncall and voip. In each of these pairs the incoming file is the
        /// plain name plus _incoming.
        /// </summary>
        public const string IconUtilMapLandline = "util_map_landline";
        public const string IconUtilMapLandlineIncoming = "util_map_landline_incoming";
        public const string IconUtilMapLegalnote = "util_map_legalnote";
        public const string IconUtilMapLock = "util_map_lock";
        public const string IconUtilMapMailbox = "util_map_mailbox";
        public const string IconUtilMapMissing = "util_map_missing";
        public const string IconUtilMapMonitor = "util_map_monitor";
        public const string IconUtilMapMoon = "util_map_moon";
        public const string IconUtilMapP = "util_map_p";
        /// <summary>
        /// The phase numbers are joined to the word in the value (phase1, not phase_1). Numbered
        /// names elsewhere, such as ic_priority_1, put an underscore before the digit.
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
        /// Numerals run from 1 to 9 with no 0 entry, unlike the priority and battery sets, which
        /// start at 0. A value of 0 or 10 has no util_numeral_ file here.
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
        /// <summary>
        /// The util_people_ names cover citizen, fire, medical, police, scuba, security and
        /// sheriff. util_map_sheriff and util_map_police in the map group are separate files.
        /// </summary>
        public const string IconUtilPeopleCitizen = "util_people_citizen";
        public const string IconUtilPeopleFire = "util_people_fire";
        public const string IconUtilPeopleMedical = "util_people_medical";
        public const string IconUtilPeoplePolice = "util_people_police";
        public const string IconUtilPeopleScuba = "util_people_scuba";
        public const string IconUtilPeopleSecurity = "util_people_security";
        public const string IconUtilPeopleSheriff = "util_people_sheriff";
        public const string IconUtilQuestion = "util_question";
        /// <summary>
        /// This button stem has a plain form and two suffixed forms, assailant and fire. These are
        /// util_ names with no ic_ counterpart in this class.
        /// </summary>
        public const string IconUtilRaveButton = "util_rave_button";
        public const string IconUtilRaveButtonAssailant = "util_rave_button_assailant";
        public const string IconUtilRaveButtonFire = "util_rave_button_fire";
        public const string IconUtilSignlanguage = "util_signlanguage";
        /// <summary>
        /// The lettered site names a to d are not next to each other. Field-name order puts
        /// IconUtilSiteB before IconUtilSiteBiomonitor and IconUtilSiteC after
        /// IconUtilSiteBurglary, so search by name rather than expect them together.
        /// </summary>
        public const string IconUtilSiteA = "util_site_a";
        public const string IconUtilSiteB = "util_site_b";
        public const string IconUtilSiteBiomonitor = "util_site_biomonitor";
        public const string IconUtilSiteBridge = "util_site_bridge";
        public const string IconUtilSiteBuilding = "util_site_building";
        public const string IconUtilSiteBurglary = "util_site_burglary";
        public const string IconUtilSiteC = "util_site_c";
        public const string IconUtilSiteCamera = "util_site_camera";
        /// <summary>
        /// These site camera kinds match the ic_camera_ set above (3head, 4head, bullet, dome,
        /// fisheye, mount, ptz), but under util_site_. There is no site form of the mobile,
        /// bodyworn or vehicle cameras.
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
        public const string IconUtilSiteShotspotter = "util_site_shotspotter";
        public const string IconUtilSiteStolenvehicle = "util_site_stolenvehicle";
        /// <summary>
        /// util_site_stop and util_site_stopsign are two files. The shorter name is a prefix of the
        /// longer one, so a prefix match on stop would hit both.
        /// </summary>
        public const string IconUtilSiteStop = "util_site_stop";
        public const string IconUtilSiteStopsign = "util_site_stopsign";
        public const string IconUtilSiteSuspicious = "util_site_suspicious";
        public const string IconUtilSiteTower = "util_site_tower";
        public const string IconUtilSiteToxicEvent = "util_site_toxic_event";
        public const string IconUtilSiteTrafficlight = "util_site_trafficlight";
        public const string IconUtilSiteVandalism = "util_site_vandalism";
        public const string IconUtilSiteVehicleImpact = "util_site_vehicle_impact";
        public const string IconUtilSiteVideoAnalytic = "util_site_video_analytic";
        public const string IconUtilSiteWaterlevel = "util_site_waterlevel";
        public const string IconUtilSiteWeaponsoffence = "util_site_weaponsoffence";
        /// <summary>
        /// This is a third camera name under util_, alongside util_map_camera and util_site_camera.
        /// Each is a separate file.
        /// </summary>
        public const string IconUtilStdCamera = "util_std_camera";
        public const string IconUtilStungun = "util_stungun";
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
        /// <summary>
        /// util_unit_down shares the word down with ic_uav_down and with ic_persondown, which joins
        /// the words. All three are different files.
        /// </summary>
        public const string IconUtilUnitDown = "util_unit_down";
        public const string IconUtilUnitDumptruck = "util_unit_dumptruck";
        public const string IconUtilUnitEmergencymgmt = "util_unit_emergencymgmt";
        public const string IconUtilUnitEms = "util_unit_ems";
        /// <summary>
        /// util_unit_fire_engine keeps an underscore between its words, while util_unit_firetruck
        /// does not. Both exist as separate files, so neither spelling can be built from the other.
        /// </summary>
        public const string IconUtilUnitFireEngine = "util_unit_fire_engine";
        public const string IconUtilUnitFiretruck = "util_unit_firetruck";
        public const string IconUtilUnitGarbage = "util_unit_garbage";
        public const string IconUtilUnitHeavyrescue = "util_unit_heavyrescue";
        public const string IconUtilUnitHelicopter = "util_unit_helicopter";
        public const string IconUtilUnitK9 = "util_unit_k9";
        public const string IconUtilUnitMotorcycle = "util_unit_motorcycle";
        public const string IconUtilUnitO2 = "util_unit_o2";
        public const string IconUtilUnitParksRec = "util_unit_parks_rec";
        public const string IconUtilUnitPepperspray = "util_unit_pepperspray";
        public const string IconUtilUnitPickuptruck = "util_unit_pickuptruck";
        /// <summary>
        /// The police car has a base form and cover and siren forms, each its own file under
        /// util_unit_policecar.
        /// </summary>
        public const string IconUtilUnitPolicecar = "util_unit_policecar";
        public const string IconUtilUnitPolicecarCover = "util_unit_policecar_cover";
        public const string IconUtilUnitPolicecarSiren = "util_unit_policecar_siren";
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
        public const string IconUtilUnitVestpierce = "util_unit_vestpierce";
        public const string IconUtilUnitWalking = "util_unit_walking";
        /// <summary>
        /// ic_vehicle and ic_video begin the closing run of ic_ names after the util_ block. The
        /// video stem has film, night, redaction and secure forms.
        /// </summary>
        public const string IconVehicle = "ic_vehicle";
        public const string IconVideo = "ic_video";
        public const string IconVideoFilm = "ic_video_film";
        public const string IconVideoNight = "ic_video_night";
        public const string IconVideoRedaction = "ic_video_redaction";
        public const string IconVideoSecure = "ic_video_secure";
        /// <summary>
        /// View collapse and expand use ic_view_, while the condensed and default forms use the
        /// joined stem ic_viewcontrol_. These two stems do not mix.
        /// </summary>
        public const string IconViewCollapse = "ic_view_collapse";
        public const string IconViewcontrolCondensed = "ic_viewcontrol_condensed";
        public const string IconViewcontrolDefault = "ic_viewcontrol_default";
        public const string IconViewExpand = "ic_view_expand";
        public const string IconVisibilityOff = "ic_visibility_off";
        public const string IconVisibilityOn = "ic_visibility_on";
        /// <summary>
        /// ic_vox and ic_vox_off are a base-and-off pair with no _on form.
        /// </summary>
        public const string IconVox = "ic_vox";
        public const string IconVoxOff = "ic_vox_off";
        public const string IconVp = "ic_vp";
        public const string IconWarning = "ic_warning";
        public const string IconWarrant = "ic_warrant";
        public const string IconWatch = "ic_watch";
        public const string IconWave5kAudio = "ic_wave5k_audio";
        public const string IconWave5kText = "ic_wave5k_text";
        public const string IconWaypoint = "ic_waypoint";
        /// <summary>
        /// The Wi-Fi levels have a space between wifi and level and an underscore before the digit,
        /// as in ic_wifi level_3. Levels run 0 to 4, like the battery set, and joining the parts
        /// with underscores alone would not produce these names.
        /// </summary>
        public const string IconWifiLevel0 = "ic_wifi level_0";
        public const string IconWifiLevel1 = "ic_wifi level_1";
        public const string IconWifiLevel2 = "ic_wifi level_2";
        public const string IconWifiLevel3 = "ic_wifi level_3";
        public const string IconWifiLevel4 = "ic_wifi level_4";
        public const string IconWildcard = "ic_wildcard";
        public const string IconWorkflow = "ic_workflow";
        public const string IconWorld = "ic_world";
        public const string IconWorldOffline = "ic_world_offline";
        public const string IconWww = "ic_www";
        /// <summary>
        /// The zone entries are two base-and-off pairs, zone of interest and zone patrol. As with
        /// exclusion patrol, neither has an _on form.
        /// </summary>
        public const string IconZoneOfInterest = "ic_zone_of_interest";
        public const string IconZoneOfInterestOff = "ic_zone_of_interest_off";
        public const string IconZonePatrol = "ic_zone_patrol";
        public const string IconZonePatrolOff = "ic_zone_patrol_off";
        /// <summary>
        /// ic_zoom, ic_zoom_in and ic_zoom_out are three files and end the field list. A new entry
        /// keeps the lookup order only if it goes in its case-insensitive place by field name.
        /// </summary>
        public const string IconZoom = "ic_zoom";
        public const string IconZoomIn = "ic_zoom_in";
        public const string IconZoomOut = "ic_zoom_out";
    }
}
