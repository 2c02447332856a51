/*
 * Defines which errors, counts, empty sections, lists, records and fields a read-only form shows,
 * the text shown for an empty field, and flags describing how a primitive value is displayed.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Config
{
    public interface IReadonlyFormConfig
    {
        bool ShowErrors { get; }
        
        bool ShowErrorCounts { get; }
        
        bool ShowEmptySections { get; }
        
        bool ShowEmptyLists { get; }
        
        bool ShowEmptyRecords { get; }
        
        bool ShowEmptyListItems { get; }

        string EmptyFieldDisplayValue { get; }

        bool ShowPrimitiveFieldBasedOnValidity<T>(BaseFieldViewModel<T> fieldViewModel)
            where T : IPrimitiveField;
        
        bool ShowPrimitiveFieldBasedOnRequiredness<T>(BaseFieldViewModel<T> fieldViewModel)
            where T : IPrimitiveField;

        bool ShowPrimitiveFieldBasedOnWorkflowBinding<T>(BaseFieldViewModel<T> fieldViewModel)
            where T : IPrimitiveField;

        bool ShowEmptyFieldWithErrors<T>(BaseFieldViewModel<T> fieldViewModel)
            where T : IField;
    }

    [Flags]
    public enum ReadonlyPrimitiveDisplayMode
    {
        /// <summary>
        /// ValidValue is zero, so it means no flags are set, and HasFlag(ValidValue) is always
        /// true. The other values combine, for example Invalid | EmptyRequired equals 3.
        /// </summary>
        ValidValue = 0,
        Invalid = 1, 
        EmptyRequired = 2, 
        EmptyOptional = 4
    }
}
