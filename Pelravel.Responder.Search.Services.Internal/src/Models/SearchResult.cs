/*
 * Represents one search result. It builds the base form structure from the result's id, JSON data,
 * alerts and spec, and keeps the spec's master entity, its result type and a summary object.
 * Loading values fills the base sections first, then the summary from the same JSON root.
 * GetEntityData turns the current form values into an entity record under the shared lock, but
 * only when the spec names a master entity.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Search.Services.Internal.Extensions;
using Pelravel.Responder.Search.Services.Models;
using Newtonsoft.Json.Linq;
using ResultSpec = Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.StandardSearchResultSpec;
using Alert = Pelravel.Responder.Core.GatewayClients.Generated.Search.Alert;
using SearchResultType = Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.SearchResultType;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchResult : BaseSearchResult<IInternalSection, ISection>, ISearchResult
{
    private readonly ISearchResultSummaryInternal _summary;
    private readonly MasterEntity? _masterEntity;

    /// <summary>
    /// The gateway item's Data becomes null if it is not a JToken, and the category is reduced to
    /// the single flag that IsRms returns.
    /// </summary>
    public SearchResult(Core.GatewayClients.Generated.Search.ResponseItem dto, SearchDatabaseCategory category,
        ResultSpec spec, ISearchResultSummaryInternal summary, IReadOnlyCollection<IInternalSection> sections,
        ILogger<SearchResult> logger) : this(dto.Id, dto.Data as JToken, dto.Alerts, category.IsRms(), spec, summary, sections, logger)
    {

    }

    public SearchResult(string id, JToken data, IEnumerable<Alert> alerts, bool isRmsResult, ResultSpec spec,
        ISearchResultSummaryInternal summary, IReadOnlyCollection<IInternalSection> sections,
        ILogger<SearchResult> logger) : base(logger, id, data, isRmsResult, alerts, spec, sections)
    {
        _masterEntity = spec.MasterEntity;
        ResultType = spec.ResultType;
        _summary = summary;
    }

    /// <summary>
    /// The sections exposed here are the base class's children, seen through the public section
    /// interface.
    /// </summary>
    public IReadOnlyCollection<ISection> Sections => Children;
    public ISearchResultSummary Summary => _summary;
    public SearchResultType ResultType { get; }

    /// <summary>
    /// Base values load first, and then the summary reads from the same root and context.
    /// </summary>
    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions loadOptions, IFormUpdateContext context)
    {
        base.LoadValue(root, bindingType, loadOptions, context);
        _summary.LoadValues(root, context);
    }

    public IEntityData GetEntityData()
    {
        lock (Lock)
        {
            // A result whose spec has no master entity yields null instead of entity data.
            if (_masterEntity != null)
            {
                var jToken = new JObject();
                // Values are written with the TI binding into a fresh object, which then becomes
                // the entity's payload.
                SaveValue(jToken, BindingType.TI);
                return new EntityData(Id, _masterEntity.Value, IsRmsResult, jToken);
            }

            return null;
        }
    }

    public MasterEntity? GetMasterEntity() => _masterEntity;
}
