/*
 * Builds a record summary from one search response item by copying its identifiers, times and
 * document id directly. Nature and personnel code ids are replaced with their descriptions from
 * the code tables. Both tables are fetched once in the constructor and shared by every lookup.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord
{
  /// <summary>
  /// Represents a search result that bridges incoming data to a new incident record form in a Responder workflow.
  /// </summary>
  public class SearchResultIncidentRecord : BaseIncidentRecord
  {
    private const string NatureCodeTableName = "nature";
    private const string PersonnelCodeTableName = "personnel";

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchResultIncidentRecord"/> class.
    /// Constructs a record prototype by extracting and mapping values from the search response.
    /// </summary>
    /// <param name="responseItem">The raw search response payload.</param>
    /// <param name="codeTableService">Service used to retrieve code table descriptions.</param>
    public SearchResultIncidentRecord(SearchResponseItemV3 responseItem, ICodeTableService codeTableService)
    {
      var item = responseItem.Data;

      var natureTable = codeTableService.GetCodeTable(NatureCodeTableName);
      var personnelTable = codeTableService.GetCodeTable(PersonnelCodeTableName);

      CaseNumber = item.CaseNumber;
      IncidentNumber = item.CadIncidentNumber;
      CreationTime = responseItem.CreationTime;
      // An id the nature table does not contain, or a missing table, leaves Nature null instead of
      // failing.
      Nature = TryGetCodeValue(item.Nature, natureTable);
      PrimaryOfficer = TryGetCodeValue(item.ResponsiblePersonnel, personnelTable);
      // Ids are mapped in order and each unknown one stays as a null entry, so the count matches
      // the input; a null id collection gives null.
      RespondingOfficers = TryGetMultipleCodeValue(item.RespondingPersonnels, personnelTable);
      CfsDateTime = item.CfsDateTime;
      DocumentId = responseItem.DocumentId;
      Location = ParseLocation(item.Location);
    }

    /// <summary>
    /// A null at any step from the location to its address to the street text yields null.
    /// </summary>
    private static string? ParseLocation(IncidentSearchResponseLocation? dataLocation)
    {
      return dataLocation?.Address?.StreetFullText;
    }

    private static string? TryGetCodeValue(string id, CodeTable codeTable)
    {
      return codeTable?.GetCodeById(id)?.Description;
    }

    private static IReadOnlyCollection<string?>? TryGetMultipleCodeValue(ICollection<string>? ids, CodeTable codeTable)
    {
      // For example, ids ["A", "B"] where only A is in the table give [description of A, null].
      return ids?.Select(x => codeTable?.GetCodeById(x)?.Description).ToList();
    }
  }
}
