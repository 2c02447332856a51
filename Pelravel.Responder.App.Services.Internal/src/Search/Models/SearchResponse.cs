/*
 * Turns a gateway search DTO and its already-built results into a typed response with highlights
 * and an alert summary. A non-success message status picks a fixed response type and summary and
 * stops there. Any other case is treated as a text search, whose summary combines every result's
 * summary with one built from the parsed highlights. Read state is stored on the DTO itself, so
 * marking a response as read changes the object it was built from.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.Services.Search.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using SearchResponseDto = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public class SearchResponse : ISearchResponseInternal
{
    public SearchResponse(SearchResponseDto dto, IReadOnlyCollection<IBaseSearchResultInternal> results)
    {
        ResponseDto = dto;
        Id = dto.Id;
        DatabaseCategory = dto.ToSearchDatabaseCategory();
        DataSource = dto.Data?.Source ?? string.Empty;
        // Results are split by interface. A result that implements neither interface is still
        // parented below but appears in neither list.
        Results = results.OfType<ISearchResult>().ToList();
        ImageResults = results.OfType<IImageSearchResult>().ToList();
        // Every result gets this response as its parent before any summary is built.
        results.ForEach(x => x.InitialiseParent(this));
        RawResponse = dto.RawResponse?.ToList();
        // Highlight positions are copied into new objects, so the app-side highlights do not share
        // instances with the DTO.
        Highlights = ResponseDto.Highlights.ToNonNull().Select(x => new ResponseHighlight(x.Level)
        {
            Text = x.Text,
            Positions = x.Positions.Select(y => new LineHighlightPosition
            {
                Index = y.Index,
                Character = y.Character
            }).ToList()
        }).ToList();

        // Only an explicit status other than SUCCESS enters the switch. A null Data, a null
        // status, or a status not listed in the cases falls through to the text search path.
        if (dto.Data?.MessageStatus?.Status is { } status and not ResponseMessageStatusStatus.SUCCESS)
        {
            switch (status)
            {
                case ResponseMessageStatusStatus.SUCCESS_NO_RECORD:
                    ResponseType = SearchResponseType.NoMatch;
                    AlertSummary = SearchAlertSummary.CreateNoResultsSummary();
                    return;

                case ResponseMessageStatusStatus.TEXT_ONLY:
                    ResponseType = SearchResponseType.Unparsed;
                    AlertSummary = SearchAlertSummary.CreateUnparsedSummary(Highlights);
                    return;

                case ResponseMessageStatusStatus.ERROR:
                // ERROR, BAD_REQUEST and FAILURE all show the server's error message under one
                // error label. LOGIN_REQUIRED uses a separate label for state link authentication.
                case ResponseMessageStatusStatus.BAD_REQUEST:
                case ResponseMessageStatusStatus.FAILURE:
                    ResponseType = SearchResponseType.Error;
                    AlertSummary = SearchAlertSummary.CreateErrorSummary(dto.Data.MessageStatus.ErrorMessage, Resources.Search_ErrorIndicator);
                    return;

                case ResponseMessageStatusStatus.LOGIN_REQUIRED:
                    ResponseType = SearchResponseType.NotAuthenticated;
                    AlertSummary = SearchAlertSummary.CreateErrorSummary(dto.Data.MessageStatus.ErrorMessage, Resources.Search_StateAuthenticationRequired);
                    return;
            }
        }

        ResponseType = SearchResponseType.Parsed;
        // Highlights feed the combined summary as one extra member. With two results this gives a
        // collection of three summaries.
        var recordOfInterestSummaries = new ISearchAlertSummary[] { SearchAlertSummary.CreateParsedTextHighlights(Highlights) };
        AlertSummary = new SearchAlertSummaryCollection(results.Select(x => x.AlertSummary).Concat(recordOfInterestSummaries));
    }

    public SearchResponseDto ResponseDto { get; }
    public string Id { get; }
    public SearchDatabaseCategory DatabaseCategory { get; }
    public string DataSource { get; }

    public SearchResponseType ResponseType { get; }
    public ISearchAlertSummary AlertSummary { get; }
    public IReadOnlyCollection<ISearchResult> Results { get; }
    public IReadOnlyCollection<IImageSearchResult> ImageResults { get; }
    public IReadOnlyCollection<string>? RawResponse { get; }
    public bool IsNew => ResponseDto.IsNew;
    public ICollection<ResponseHighlight>? Highlights { get; }

    /// <summary>
    /// Writes to the DTO, so IsNew reads false from then on for everything that holds this DTO.
    /// </summary>
    public void MarkAsRead()
    {
        ResponseDto.IsNew = false;
    }
}
