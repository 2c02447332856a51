/*
 * Holds the rules that decide what a read-only form view shows. Four preset factories cover the
 * review, completed, call-for-service and search-result views. Callers combine the checks for
 * primitive fields: by validity against the display-mode flags, by requiredness for empty fields,
 * and by workflow bindings whose empty fields still appear. A fourth check shows incomplete fields
 * whenever errors are shown.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System.Collections.Generic;
using static Pelravel.Responder.Core.DataModel.ViewModels.Form.Config.ReadonlyPrimitiveDisplayMode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;

public class ReadonlyFormConfig : IReadonlyFormConfig
{
    /// <summary>
    /// Together with the required members, the private constructor means instances come only from
    /// the factory methods below.
    /// </summary>
    private ReadonlyFormConfig()
    {
    }

    public required bool ShowErrors { get; init; }
    public required bool ShowErrorCounts { get; init; }
    public required bool ShowEmptySections { get; init; }
    public required bool ShowEmptyLists { get; init; }
    /// <summary>
    /// No preset sets these two, so ShowEmptyRecords is false in every preset and
    /// ShowEmptyListItems is true only in review.
    /// </summary>
    public bool ShowEmptyRecords { get; init; }
    public bool ShowEmptyListItems { get; init; }
    public required ReadonlyPrimitiveDisplayMode PrimitiveFieldDisplayMode { get; init; }
    /// <summary>
    /// Null means no empty field is forced into view by its workflow binding.
    /// </summary>
    public IReadOnlySet<WorkflowBindingItem>? ShowEmptyWorkflowFields { get; init; }
    /// <summary>
    /// Review and completed views show empty text for empty fields, while call-for-service and
    /// search results show the common placeholder.
    /// </summary>
    public required string? EmptyFieldDisplayValue { get; init; }

    public const string CommonEmptyFieldDisplayValue = "--";

    /// <summary>
    /// The review preset shows errors and counts and all empty containers, plus invalid fields and
    /// empty required fields.
    /// </summary>
    public static ReadonlyFormConfig ReviewConfig() => new()
    {
        ShowErrors = true,
        ShowErrorCounts = true,
        ShowEmptySections = true,
        ShowEmptyLists = true,
        ShowEmptyListItems = true,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValuesInvalidOrEmptyRequired,
        EmptyFieldDisplayValue = string.Empty
    };

    public static ReadonlyFormConfig CompletedConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = true,
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValuesOrInvalid,
        EmptyFieldDisplayValue = string.Empty
    };

    /// <summary>
    /// Only the call-for-service preset forces any empty bound field into view, and only for the
    /// longitude binding.
    /// </summary>
    public static ReadonlyFormConfig CallForServiceConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = false,
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValidValues,
        ShowEmptyWorkflowFields = new HashSet<WorkflowBindingItem>()
        {
        },
        EmptyFieldDisplayValue = CommonEmptyFieldDisplayValue
    };

    public static ReadonlyFormConfig SearchResultConfig() => new()
    {
        ShowErrors = false,
        ShowErrorCounts = false,
        ShowEmptyLists = false,
        ShowEmptySections = false,
        ShowEmptyListItems = false,
        PrimitiveFieldDisplayMode = DisplayFieldsWithValuesOrInvalid,
        EmptyFieldDisplayValue = CommonEmptyFieldDisplayValue
    };

    public bool ShowPrimitiveFieldBasedOnValidity<T>(Field.BaseFieldViewModel<T> fieldViewModel)
        where T : IPrimitiveField
    {
        var modes = PrimitiveFieldDisplayMode;
        var fieldValue = fieldViewModel.Field.ToFieldDisplayValue();

        // Example: only the call-for-service preset includes ValidValue, so under the other
        // presets this branch is always false and only fields with issues pass.
        var shouldShowValidValue = fieldValue.HasValue // Empty values return an empty FieldDisplayValue

                                   // If the field is valid and doesn't have errors
                                   && !fieldViewModel.ErrorInfo.AllIssues.HasIssues

                                   // And the config allows for showing valid values, we show valids
                                   && modes.HasFlag(ValidValue);

        // Unlike the valid branch, this branch does not require a value, so an empty field with
        // issues still passes when Invalid is set.
        var shouldShowInvalidValue = fieldViewModel.ErrorInfo.AllIssues.HasIssues

                                     // If the field is invalid and has errors
                                     && modes.HasFlag(Invalid); // And the config allows for showing invalid values, we show invalids

        return shouldShowValidValue || shouldShowInvalidValue;
    }

    public bool ShowPrimitiveFieldBasedOnRequiredness<T>(Field.BaseFieldViewModel<T> fieldViewModel) where T : IPrimitiveField
    {
        var modes = PrimitiveFieldDisplayMode;
        // Example: with the review mode Invalid|EmptyRequired, a required field returns true and
        // an optional field returns false.
        return (fieldViewModel.IsRequired && modes.HasFlag(EmptyRequired)) ||
               (!fieldViewModel.IsRequired && modes.HasFlag(EmptyOptional));
    }

    public bool ShowPrimitiveFieldBasedOnWorkflowBinding<T>(Field.BaseFieldViewModel<T> fieldViewModel)
        where T : IPrimitiveField
    {
        // All three conditions must hold, namely a configured set, a bound field and a non-null
        // binding; otherwise the result is false.
        if (ShowEmptyWorkflowFields is not null && fieldViewModel.Field is IBoundPrimitiveField boundItem &&
            boundItem.WorkflowBinding is not null)
        {
            return ShowEmptyWorkflowFields.Contains(boundItem.WorkflowBinding.Item);
        }

        return false;
    }

    public bool ShowEmptyFieldWithErrors<T>(Field.BaseFieldViewModel<T> fieldViewModel) where T : IField
    {
        // Only the review preset sets ShowErrors, so only review shows incomplete fields through
        // this check.
        return ShowErrors && !fieldViewModel.IsComplete;
    }

    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValidValues => ValidValue;

    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValuesOrInvalid => Invalid;

    public static ReadonlyPrimitiveDisplayMode DisplayFieldsWithValuesInvalidOrEmptyRequired =>
        Invalid | EmptyRequired;

    /// <summary>
    /// DisplayAll combines Invalid with both empty flags and does not include ValidValue.
    /// </summary>
    public static ReadonlyPrimitiveDisplayMode DisplayAll =>
        Invalid | EmptyOptional | EmptyRequired;
}
