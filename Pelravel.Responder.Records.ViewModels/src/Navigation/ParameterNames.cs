namespace Pelravel.Responder.Records.ViewModels.Navigation
{
    /// <summary>
    /// Collection of standard parameter names for navigation
    /// </summary>
    public static class ParameterNames
    {
        /// <summary>
        /// The Form to navigate to or use as part of navigation
        /// </summary>
        public const string Form = "form";

        /// <summary>
        /// The Form Id to navigate to or use as part of navigation
        /// </summary>
        public const string FormId = "formId";

        /// <summary>
        /// The section of the form that is part of navigation
        /// </summary>
        public const string SectionId = "sectionId";

        /// <summary>
        /// Denotes the media dialog type (used internally in media dialog control during navigation)
        /// </summary>
        public const string MediaDialogType = "MediaDialogType";

        /// <summary>
        /// The message to send to the child view model
        /// </summary>
        public const string MediaDialogMessage = "MediaDialogMessage";

        /// <summary>
        /// The Note for navigation
        /// </summary>
        public const string Note = "Note";

        /// <summary>
        /// The NoteItemViewModel for navigation
        /// </summary>
        public const string NoteItem = "NoteItem";

        /// <summary>
        /// Determines whether the note/form is new or existing
        /// </summary>
        public const string IsNew = "IsNew";

        /// <summary>
        /// The <see cref="IIncidentRecord"/>
        /// </summary>
        public const string IncidentRecord = "IncidentRecord";

        /// <summary>
        /// The <see cref="NoteLink"/>
        /// </summary>
        public const string NoteLink = "NoteLink";

        /// <summary>
        /// Determines if Form is to be launched in Preview Mode
        /// </summary>
        public const string IsPreview = "IsPreview";

        /// <summary>
        /// The category of the note's form (i.e. what triggered creation of the note)
        /// </summary>
        public const string FormCategory = "FormCategory";

        /// <summary>
        /// The file names
        /// </summary>
        public const string Files = "Files";

        /// <summary>
        /// The action taken from the forms action menu
        /// </summary>
        public const string Action = "Action";

        /// <summary>
        /// Message error to be used as part of UI
        /// </summary>
        public const string ErrorMessage = "ErrorMessage";

        /// <summary>
        /// Victim Receipt info to be passed when loading VR interface
        /// </summary>
        public const string VictimReceiptData = "VictimReceiptData";

        /// <summary>
        /// When true, closes VR workflow on issue.
        /// </summary>
        public const string ShowReissue = "ClosesOnIssue";

        /// <summary>
        /// Determines whether the forms is monitored for changes in form state (e.g. incomplete, pending, missing data, saved)
        /// </summary>
        public const string MonitorFormState = "MonitorFormState";

        /// <summary>
        /// Used to override the sections/fields displayed during a readonly mode.
        /// </summary>
        public const string ReadonlyFormConfigOverride = "ReadonlyFormConfigOverride";
    }
}
