/*
 * Settings for read-only form views. They control whether errors, error counts and empty sections,
 * lists, records and list items appear, and what text stands in for empty values, plus per-field
 * visibility checks.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Config
{
    [System.Flags]
    public enum ReadonlyPrimitiveDisplayMode
    {
        /// <summary>
        /// ValidValue is zero and means no flag is set, so HasFlag(ValidValue) is true for every
        /// value. The other members are single bits that combine; for example, InvalidValue |
        /// EmptyRequired is 3.
        /// </summary>
        ValidValue       = 0b_00000000,
        InvalidValue     = 0b_00000001,
        EmptyRequired    = 0b_00000010,
        EmptyOptional    = 0b_00000100
    }

    public interface IReadonlyFormConfig
    {
        public bool ShowErrors { get; }

        public bool ShowErrorCounts { get; }
        
        public bool ShowEmptySections { get; }

        public bool ShowEmptyLists { get; }
        
        public bool ShowEmptyRecords { get; }
        
        public bool ShowEmptyListItems { get; }

        public string EmptyFieldDisplayValue { get; }
        
        /// <summary>
        /// The first three checks accept only view models over primitive fields, while
        /// ShowEmptyFieldWithErrors accepts any field.
        /// </summary>
        public bool ShowPrimitiveFieldBasedOnValidity<T>(BaseFieldViewModel<T> fieldViewModel) where T : IPrimitiveField;
        public bool ShowPrimitiveFieldBasedOnRequiredness<T>(BaseFieldViewModel<T> fieldViewModel) where T : IPrimitiveField;
        public bool ShowPrimitiveFieldBasedOnWorkflowBinding<T>(BaseFieldViewModel<T> fieldViewModel) where T : IPrimitiveField;
        public bool ShowEmptyFieldWithErrors<T>(BaseFieldViewModel<T> fieldViewModel) where T : IField;
    }
}
