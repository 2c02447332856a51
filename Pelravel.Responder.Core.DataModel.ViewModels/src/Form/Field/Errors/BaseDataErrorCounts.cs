/*
 * Counts validation issues over a field and, for collections, every field beneath it, returning
 * three totals as an immutable value. CreateCounts starts three zeroed counters and passes them by
 * ref through a recursive walk. A collection adds its own issues and then each child's, and a
 * primitive adds only its own. A field of any other kind adds nothing. For each visited field,
 * AllErrors grows by its issue count, SeverityErrors by its severity-filtered issue count, and
 * Incomplete by one if it has any Warning issue.
 */
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

public readonly struct BaseDataErrorCounts
{
    private BaseDataErrorCounts(int errors, int severityErrors, int incomplete)
    {
        AllErrors = errors;
        SeverityErrors = severityErrors;
        Incomplete = incomplete;
    }

    public int AllErrors { get; }
    public int SeverityErrors { get; }
    public int Incomplete { get; }

    public override string ToString()
    {
        return $"All errors ({AllErrors}), Severity errors ({SeverityErrors}), Incomplete ({Incomplete})";
    }

    /// <summary>
    /// All-zero counts, returned by view models that do not compute counts.
    /// </summary>
    public static BaseDataErrorCounts Default => new(0, 0, 0);

    public static BaseDataErrorCounts CreateCounts(IBaseFieldViewModel field)
    {
        var errors = 0;
        var severityErrors = 0;
        var incomplete = 0;
        UpdateFieldCounts(field, ref errors, ref severityErrors, ref incomplete);
        return new BaseDataErrorCounts(errors, severityErrors, incomplete);
    }

    private static void UpdateFieldCounts(IBaseFieldViewModel field, ref int errors, ref int severityErrors, ref int incomplete)
    {
        // A field that is neither a collection nor a primitive is skipped, and so is anything
        // nested under it.
        switch (field)
        {
            case IFieldCollectionViewModel collection:
                UpdateCollectionCounts(collection, ref errors, ref severityErrors, ref incomplete);
                break;
            case IPrimitiveBaseFieldViewModel primitive:
                UpdatePrimitiveCounts(primitive, ref errors, ref severityErrors, ref incomplete);
                break;
        }
    }

    private static void UpdateCollectionCounts(IFieldCollectionViewModel collectionViewModel, ref int errors, ref int severityErrors, ref int incomplete)
    {
        // The collection's own issues are added before its children's, so a collection's totals
        // include issues raised on the collection itself.
        UpdateErrorCounts(collectionViewModel, ref errors, ref severityErrors, ref incomplete);
        foreach (var baseFieldViewModel in collectionViewModel.Fields)
        {
            UpdateFieldCounts(baseFieldViewModel, ref errors, ref severityErrors, ref incomplete);
        }
    }

    private static void UpdatePrimitiveCounts(IPrimitiveBaseFieldViewModel primitive, ref int errors, ref int severityErrors, ref int incomplete)
    {
        UpdateErrorCounts(primitive, ref errors, ref severityErrors, ref incomplete);
    }

    private static void UpdateErrorCounts(IBaseFieldViewModel primitive, ref int errors, ref int severityErrors, ref int incomplete)
    {
        // Incomplete counts fields, not issues: a field with three Warning issues adds 1. Example:
        // a collection with one Warning issue and one child holding two non-Warning issues gives
        // AllErrors 3 and Incomplete 1.
        incomplete += (primitive.ErrorInfo.AllIssues.Any(x => x.Severity == Core.Configuration.Models.Shared.Behaviour.Validation.ValidationSeverity.Warning)) ? 1 : 0;
        errors += primitive.ErrorInfo.AllIssues.Count;
        severityErrors += primitive.ErrorInfo.SeverityFilteredIssues.Count;
    }
}
