/*
 * Declares a search result that is both a base search result and an entity source, carrying a
 * summary, sections and a result type. The summary interface groups a title field with subtitle
 * fields and other primitive fields.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;

namespace Pelravel.Responder.Search.Services.Models;

public interface ISearchResult : IBaseSearchResult, IEntitySource, IRootNode
{
    ISearchResultSummary Summary { get; }
    IReadOnlyCollection<ISection> Sections { get; }
    SearchResultType ResultType { get; }
}

public interface ISearchResultSummary
{
    IPrimitiveField Title { get; }
    IReadOnlyCollection<IPrimitiveField> Subtitles { get; }
    IReadOnlyCollection<IPrimitiveField> Fields { get; }
}
