/*
 * Reads the narrative-type code table. One method returns a single code's description by id. A
 * private helper builds list choices from every narrative type not flagged as primary. A missing
 * table or code gives an empty description, while a missing table or codes list gives a null list.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;

public static class CodeTableServiceExtensions
{
    private const string NarrativeTypeCodeTableName = "narrativeTypes";
    private const string NarrativePrimaryAttribute = "isPrimary";

    /// <summary>
    /// Returns an empty string rather than null when either the table or the code is missing.
    /// </summary>
    public static string GetNarrativeDescription(this ICodeTableService codeTableService, string id)
    {
        var narrativeTypeCode = codeTableService
            .GetCodeTable(NarrativeTypeCodeTableName)?
            .GetCodeById(id);

        if (narrativeTypeCode == null)
        {
            return string.Empty;
        }

        return narrativeTypeCode.Description;
    }

    /// <summary>
    /// Returns null, not an empty list, when the table or its codes list is missing. Primary types
    /// are left out of the result.
    /// </summary>
    private static IReadOnlyList<IListFieldItemType> GetNarrativeCreationTypes(
        this ICodeTableService codeTableService)
    {
        var codeTable = codeTableService.GetCodeTable(NarrativeTypeCodeTableName);
        if (codeTable == null)
        {
            return null;
        }

        var codes = codeTable.Codes;
        if (codes == null)
        {
            return null;
        }

        return codes
            .Where(x => !IsPrimaryNarrative(x))
            .Select(CreateType)
            .ToList();
    }

    private static bool IsPrimaryNarrative(Code code)
    {
        // A code counts as primary only when the attribute is present, reads as a bool and is
        // true, so a missing attribute means non-primary.
        return code.TryGetAttributeValue<bool>(NarrativePrimaryAttribute, out var isPrimary) && isPrimary;
    }

    private static IListFieldItemType CreateType(Code code)
    {
        // The code's id becomes the choice id and its description becomes the label.
        return new ListFieldCreationChoice
        {
            Id = code.Id,
            Label = code.Description
        };
    }
}
