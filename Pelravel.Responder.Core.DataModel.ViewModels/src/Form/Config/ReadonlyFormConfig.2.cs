using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;

/// <summary>
/// This is conceptually for read only forms but actually more relates to viewModels as viewModels
/// are a readOnly representation of the underlying data model.
/// </summary>
public class ReadonlyFormConfig : IReadonlyFormConfig
{
    public const string CommonEmptyFieldDisplayValue = "--";

    private ReadonlyFormConfig()
    {
    }

    /// <summary>
    ///     Should error prone fields be decorated as such
    /// </summary>
    public bool ShowErrors { get; init; }

    /// <summary>
    ///     Large counts indicate result was unknowable due to problems holistically
    ///     while small counts indicate what we do know and what we don't
    /// </summary>
    public bool ShowErrorCounts { get; init; }

    public bool ShowEmptySections { get; init; }

    public bool ShowEmptyLists { get; init; }
    public bool ShowEmptyRecords { get; init; }
    public bool ShowEmptyListItems { get; init; }

    public ReadonlyPrimitiveDisplayMode PrimitiveFieldDisplayMode { get; init; }

    /// <summary>
    ///     WorkflowBinding items that should always show, even when empty.
    ///     E.g. Display the STSSN, when empty, for a service form.
    /// </summary>
    public IReadOnlySet<WorkflowBindingItem> ShowEmptyWorkflowFields { get; init; }

    public string EmptyFieldDisplayValue { get; init; }

    /// <summary>
    ///     Shows records, empty fields where appropriate etc
    /// </summary>
    public static ReadonlyFormConfig ReviewConfig() => new()
    {
        ShowErrors = true,
        ShowErrorCounts = true,
        ShowEmptySections = true, // Show empty sections
        ShowEmptyLists = true, // Show list even if no list items
        ShowEmptyListItems = true, // Show list items even if no list items
        PrimitiveFieldDisplayMode = DisplayFieldsWithValuesOrEmptyRequired,
        EmptyFieldDisplayValue = string.Empty
    };

    public static ReadonlyFormConfig CompletedConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = true, // Show empty sections
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValues,
        EmptyFieldDisplayValue = string.Empty
    };

    public static ReadonlyFormConfig CallForServiceConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = false,
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValidValues,
        ShowEmptyWorkflowFields = new HashSet<WorkflowBindingItem> { WorkflowBindingItem.AcceptedCDSN },
        EmptyFieldDisplayValue = CommonEmptyFieldDisplayValue
    };

    public static ReadonlyFormConfig SearchResultConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = false,
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValues,
        EmptyFieldDisplayValue = CommonEmptyFieldDisplayValue
    };

    public bool ShowPrimitiveFieldBasedOnValidity<T>(BaseFieldViewModel<T> fieldViewModel)
        where T : IPrimitiveField
    {
        var readonlyPrimitiveDisplayMode = PrimitiveFieldDisplayMode;
        var fieldHasValueOrUnrepresentable = fieldViewModel.Field.ToFieldDisplayValue();


        // Handles both fields with valid values and fields with unrepresentable values for
        // summary and preview forms with DisplayModes of ValidValue, and the lack of one for
        // CoreFormConfig.CallForServiceConfig
        var showValidValue =
            fieldHasValueOrUnrepresentable.HasValue &&
            !fieldViewModel.ErrorInfo.HasIssues &&
            readonlyPrimitiveDisplayMode.HasFlag(ReadonlyPrimitiveDisplayMode.ValidValue);

        // Handles all fields with values, even invalid UnrepresentableValues for review and
        // completed forms with DisplayModes of InvalidValues
        var showInvalidValue =
            fieldHasValueOrUnrepresentable.HasValueOrUnrepresentable &&
            fieldViewModel.ErrorInfo.HasIssues &&
            readonlyPrimitiveDisplayMode.HasFlag(ReadonlyPrimitiveDisplayMode.InvalidValue);

        return showValidValue || showInvalidValue;
    }

    public bool ShowPrimitiveFieldBasedOnRequiredness<T>(BaseFieldViewModel<T> fieldViewModel)
        where T : IPrimitiveField
    {
        var readonlyPrimitiveDisplayMode = PrimitiveFieldDisplayMode;

        return fieldViewModel.IsRequired && readonlyPrimitiveDisplayMode.HasFlag(ReadonlyPrimitiveDisplayMode.EmptyRequired) ||
               !fieldViewModel.IsRequired && readonlyPrimitiveDisplayMode.HasFlag(ReadonlyPrimitiveDisplayMode.EmptyOptional);
    }

    public bool ShowPrimitiveFieldBasedOnWorkflowBinding<T>(BaseFieldViewModel<T> fieldViewModel) where T : IPrimitiveField =>
        ShowEmptyWorkflowFields != null &&
        fieldViewModel.Field is IBoundPrimitiveField boundPrimitiveField &&
        boundPrimitiveField.WorkflowBinding is not null &&
        ShowEmptyWorkflowFields.Contains(boundPrimitiveField.WorkflowBinding.Item);

    public bool ShowEmptyFieldWithErrors<T>(BaseFieldViewModel<T> fieldViewModel)
        where T : IField
    {
        return ShowErrors && !fieldViewModel.IsComplete;
    }

    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValidValues => ReadonlyPrimitiveDisplayMode.ValidValue;
    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValues => ReadonlyPrimitiveDisplayMode.InvalidValue;
    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValuesOrEmptyRequired =>
        ReadonlyPrimitiveDisplayMode.InvalidValue | ReadonlyPrimitiveDisplayMode.EmptyRequired;

    public static ReadonlyPrimitiveDisplayMode DisplayAll =>
        ReadonlyPrimitiveDisplayMode.InvalidValue | ReadonlyPrimitiveDisplayMode.EmptyRequired | ReadonlyPrimitiveDisplayMode.EmptyOptional;
}
