/*
 * Builds a client-side search response from the gateway DTO and the result objects that have
 * already been built. The constructor copies the identifiers and raw lines, splits results into
 * text and image results by interface type, points each result back to this response, and converts
 * the DTO highlights. It then classifies the response from the DTO's message status and picks a
 * matching alert summary. A missing status, or one not listed, counts as a hit. The new/read flag
 * lives on the DTO, so MarkAsRead changes the object that ResponseDto exposes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.Services.Properties;
using ResponseMessageStatusStatus = Pelravel.Responder.Core.GatewayClients.Generated.Search.ResponseMessageStatusStatus;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchResponse : ISearchResponseInternal
{
    public SearchResponse(Core.GatewayClients.Generated.Search.SearchResponse dto,
        IReadOnlyCollection<IBaseSearchResultInternal> results)
    {
        ResponseDto = dto;
        Id = dto.Id;
        DatabaseCategory = dto.ToSearchDatabaseCategory();
        DataSource = dto.Data?.Source;
        // A result implementing both interfaces lands in both lists, and one implementing neither
        // lands in neither, but every result still gets its parent set below.
        Results = results.OfType<ISearchResult>().ToList();
        ImageResults = results.OfType<IImageSearchResult>().ToList();
        // Every result, whatever its type, gets this response as its parent.
        results.ForEach(x => x.InitialiseParent(this));
        // Stays null when the DTO has no raw response, rather than becoming an empty list.
        RawResponse = dto.RawResponse?.ToList();

        // Each DTO highlight becomes a ResponseHighlight carrying its level and text, with each
        // position's line index and character copied across.
        Highlights = ResponseDto.Highlights
            .ToNonNull()
            .Select(x => new ResponseHighlight(x.Level)
            {
                Text = x.Text,
                Positions = x.Positions
                    .Select(y => new LineHighlightPosition
                    {
                        Index = y.Index,
                        Character = y.Character
                    })
                    .ToList()
            })
            .ToList();

        // Each non-hit case returns early, so the hit path at the end runs only for statuses not
        // matched here. For example, NoResultsFound sets NoResults and never builds the per-result
        // summary collection.
        if (dto.Data?.MessageStatus?.Status is not null)
        {
            switch (dto.Data.MessageStatus.Status)
            {
                case ResponseMessageStatusStatus.NoResultsFound:
                    ResponseType = SearchResponseType.NoResults;
                    AlertSummary = SearchAlertSummary.CreateNoResultsSummary();
                    return;

                case ResponseMessageStatusStatus.UnableToParseRequest:
                    ResponseType = SearchResponseType.Unparsed;
                    // The unparsed summary is built from Highlights, which is why the highlights
                    // are converted before this switch.
                    AlertSummary = SearchAlertSummary.CreateUnparsedSummary(Highlights);
                    return;

                // Three failure statuses share the Error type and get the DTO's error message
                // together with the generic error indicator.
                case ResponseMessageStatusStatus.Error:
                case ResponseMessageStatusStatus.MmrsError:
                case ResponseMessageStatusStatus.InvalidDataProductId:
                    ResponseType = SearchResponseType.Error;
                    AlertSummary = SearchAlertSummary.CreateErrorSummary(dto.Data.MessageStatus.ErrorMessage,
                        Resources.Search_ErrorIndicator);
                    return;

                // Authentication required gets its own response type but reuses the error summary
                // builder, with the state-authentication indicator text.
                case ResponseMessageStatusStatus.StateAuthenticationRequired:
                    ResponseType = SearchResponseType.AuthenticationRequired;
                    AlertSummary = SearchAlertSummary.CreateErrorSummary(dto.Data.MessageStatus.ErrorMessage,
                        Resources.Search_StateAuthenticationRequired);
                    return;

                default:
                    break;
            }
        }

        // The hit summary holds every result's alert summary followed by one parsed-text highlight
        // summary; with zero results it holds only the highlight summary.
        ResponseType = SearchResponseType.Hit;
        AlertSummary = new SearchAlertSummaryCollection(results.Select(x => x.AlertSummary).Concat(new[]
        {
            (ISearchAlertSummary)SearchAlertSummary.CreateParsedTextHighlights(Highlights)
        }));
    }

    public Core.GatewayClients.Generated.Search.SearchResponse ResponseDto { get; }
    public string Id { get; }
    public SearchDatabaseCategory DatabaseCategory { get; }
    public string DataSource { get; }
    public SearchResponseType ResponseType { get; }
    public ISearchAlertSummary AlertSummary { get; }
    public IReadOnlyCollection<ISearchResult> Results { get; }
    public IReadOnlyCollection<IImageSearchResult> ImageResults { get; }
    public IReadOnlyCollection<string> RawResponse { get; }
    public bool IsNew => ResponseDto.IsNew;

    public ICollection<ResponseHighlight> Highlights { get; }

    /// <summary>
    /// Changes the DTO in place, so IsNew reads false afterwards for anyone holding either this
    /// response or its DTO.
    /// </summary>
    public void MarkAsRead()
    {
        ResponseDto.IsNew = false;
    }
}
