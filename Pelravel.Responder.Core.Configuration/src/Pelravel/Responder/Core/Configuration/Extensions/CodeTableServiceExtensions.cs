/*
 * Looks up entries in the code table named "personnel", either by code id or by a uuid property.
 * Both lookups get the table through the same private helper. When that table is not found they
 * return null instead of throwing.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.Core.Configuration.Extensions
{
    public static class CodeTableServiceExtensions
    {
        public const string PersonnelTableName = "personnel";
        public const string PersonnelUuidPropertyName = "uuid";

        public static Code GetUserByCodeId(this ICodeTableService codeTableService, string userCodeId)
        {
            return GetPersonnelCodeTable(codeTableService)?.GetCodeById(userCodeId);
        }

        public static Code GetUserByUuid(this ICodeTableService codeTableService, string userUuid)
        {
            return GetPersonnelCodeTable(codeTableService)?.GetCode(
                "@uuid",
                userUuid);
        }

        private static CodeTable GetPersonnelCodeTable(this ICodeTableService codeTableService)
        {
            return codeTableService.GetCodeTable(PersonnelTableName);
        }
    }
}
