/*
 * Maps generated gateway code-table DTOs into configuration models, going from table to codes to
 * attributes. At each level a null input gives a null result.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using GeneratedCodeTables = Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Distribution;

public static class CodeTableConversionExtensions
{
    public static CodeTable? ToConfigurationCodeTable(this GeneratedCodeTables.CodeTable? codeTableDto)
    {
        if (codeTableDto is null)
            return null;
        return new CodeTable
        {
            Name = codeTableDto.Name,
            Codes = codeTableDto.Codes.Select(ToConfigurationCode).ToList(),
            DependentCodeTable = codeTableDto.DependentCodeTable,
            DisplayExpression = codeTableDto.DisplayExpression
        };
    }

    public static Code? ToConfigurationCode(this GeneratedCodeTables.Code? code)
    {
        if (code is null)
            return null;
        return new Code
        {
            Code1 = code.Code1,
            Attributes = code.Attributes?.Select(ToConfigurationAttribute).ToList(),
            CadId = code.CadId,
            Description = code.Description,
            DependentCodes = code.DependentCodes,
            DisplayValue = code.DisplayValue,
            EndDate = code.EndDate,
            ExternalId = code.ExternalId,
            Id = code.Id,
            LastUpdateTimeStamp = code.LastUpdateTimeStamp,
            StartDate = code.StartDate,
        };
    }

    public static CodeAttribute? ToConfigurationAttribute(this GeneratedCodeTables.Attribute? attribute)
    {
        if (attribute is null)
            return null;
        // Only Name and Value are carried over into the configuration attribute.
        return new CodeAttribute
        {
            Name = attribute.Name,
            Value = attribute.Value
        };
    }
}
