/*
 * Builds a read-only incident record from one gateway search result. Code ids for nature and
 * personnel are looked up in the matching code tables and stored as their descriptions. Date
 * strings are parsed into nullable offsets, and the location is reduced to its full street text.
 * All values are set once in the constructor on properties inherited from the base record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord
{
    public class SearchResultIncidentRecord : BaseIncidentRecord
    {
        private const string NatureCodeTableName      = "nature";
        private const string PersonnelCodeTableName      = "personnel";

        public SearchResultIncidentRecord(SearchResponseItem responseItem, ICodeTableService codeTableService)
        {
            SearchResponseItemData record = responseItem.Data;
            CodeTable natureCodeTable     = codeTableService.GetCodeTable(NatureCodeTableName);
            CodeTable personnelCodeTable  = codeTableService.GetCodeTable(PersonnelCodeTableName);

            CaseNumber              = record.CaseNumber;
            IncidentNumber          = record.CadIncidentNumber;
            CreationTime            = ParseDateTimeOffsetNullable(responseItem.CreationTime);

            Nature                  = TryGetCodeValue(record.Nature, natureCodeTable);
            PrimaryOfficer          = TryGetCodeValue(record.ResponsiblePersonnel, personnelCodeTable);
            RespondingOfficers      = TryGetMultipleCodeValue(record.RespondingPersonnels, personnelCodeTable);
            OccurredBeforeDate      = ParseDateTimeOffsetNullable(record.OccurredBeforeDateTime);
            OccurredAfterDate       = ParseDateTimeOffsetNullable(record.OccurredAfterDateTime);
            // Assigned directly, without the string parsing used for the other date fields.
            CfsDateTime             = record.CfsDateTime;
            DocumentId              = responseItem.DocumentId;
            Location                = ParseLocation(record.Location);
        }

        private static string ParseLocation(IncidentSearchResponseLocation dataLocation)
        {
            // A missing location or address yields null instead of throwing.
            return dataLocation?.Address?.StreetFullText;
        }


        private static string TryGetCodeValue(string id, CodeTable codeTable)
        {
            // When the code table finds no entry for the id, the description is null rather than
            // an error.
            return codeTable.GetCodeById(id)?.Description;
        }

        private static IReadOnlyCollection<string> TryGetMultipleCodeValue(ICollection<string> ids, CodeTable codeTable)
        {
            // A null id list gives null, not an empty list. Unknown ids keep their position as
            // null entries, so ["a","x"] with only "a" known becomes [description of "a", null].
            return ids?.Select(x => codeTable.GetCodeById(x)?.Description).ToList();
        }

        private static DateTimeOffset? ParseDateTimeOffsetNullable(string dateTime)
        {
            // Null, empty or malformed text returns null instead of throwing; text without an
            // offset takes the local offset.
            if (DateTimeOffset.TryParse(dateTime, out DateTimeOffset value))
            {
                return value;
            }

            return null;
        }
    }
}
