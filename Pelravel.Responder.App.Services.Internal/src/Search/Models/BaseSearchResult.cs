/*
 * Base for search results: a root node named after the result spec, holding the result id, the raw
 * JSON data, whether it came from the records system, and an alert summary. Field values are not
 * filled in at construction. LoadValues pushes the JSON into the node tree on the first call that
 * finds data present, and does nothing after that. The owning search response is attached after
 * construction through InitialiseParent.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models;

public abstract class BaseSearchResult<TChildInternal, TChildExternal>(ILogger<BaseNode> logger, string id, JToken? data, bool isRmsResult,
        SearchResultSpec spec, IReadOnlyCollection<TChildInternal> children, ISearchAlertSummary alertSummary)
        : BaseRootNode<TChildInternal, TChildExternal>(spec.Name, children, logger), IBaseSearchResultInternal
        where TChildInternal : class, TChildExternal, IInternalField
        where TChildExternal : INode
    {
        private bool _hasLoaded;

        public string Id { get; } = id;

        public JToken? Data { get; } = data;

        public bool IsRmsResult { get; } = isRmsResult;

        public ISearchAlertSummary AlertSummary { get; } = alertSummary;

        public ISearchResponse? SearchResponse { get; private set; }

        /// <summary>
        /// There is no guard, so calling this again replaces the parent reference.
        /// </summary>
        public void InitialiseParent(ISearchResponse parent)
        {
            SearchResponse = parent;
        }

        //Lazy load values
        public void LoadValues()
        {
            // Null data leaves the flag unset, so every such call returns here. The flag is set
            // only after LoadValue returns, so if LoadValue throws, a later call tries again.
            if (_hasLoaded || Data == null) return;

            LoadValue(Data, BindingType.Data);

            _hasLoaded = true;
        }
    }
