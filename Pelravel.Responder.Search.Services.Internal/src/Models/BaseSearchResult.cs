/*
 * Base class for search-result nodes that holds a result's id, raw JSON payload, RMS flag and an
 * alert summary built from the result's alerts. The constructor names the node after the spec and
 * hands the children to BaseRootNode. InitialiseParent attaches the owning response after
 * construction, and LoadValues binds the payload inbound into the node tree at most once.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Search.Services.Models;
using INode = Pelravel.Responder.Core.DataModel.Services.Form.Node.INode;

namespace Pelravel.Responder.Search.Services.Internal.Models
{
	public abstract class BaseSearchResult<TChildInternal, TChildExternal>
		: BaseRootNode<TChildInternal, TChildExternal>, IBaseSearchResultInternal, IBaseSearchResult
		where TChildInternal : class, TChildExternal, Core.DataModel.Services.Base.Form.Field.IInternalField
		where TChildExternal : INode
	{
		/// <summary>
		/// Set only after a load of non-null Data completes, so a null payload leaves it false and
		/// LoadValues does nothing on each call.
		/// </summary>
		private bool _hasLoaded;

		protected BaseSearchResult(ILogger<BaseNode> logger,
			string id,
			JToken data,
			bool isRmsResult,
			IEnumerable<Alert> alerts,
			SearchResultSpec spec,
			IReadOnlyCollection<TChildInternal> children)
			: base(spec.Name, children, logger)
		{
			Id = id;
			Data = data;
			IsRmsResult = isRmsResult;
			AlertSummary = SearchAlertSummary.CreateSingleResultSummary(alerts);
		}

		public string Id { get; }
		public JToken Data { get; }
		public bool IsRmsResult { get; }

		public ISearchAlertSummary AlertSummary { get; }

		/// <summary>
		/// Stays null until InitialiseParent is called, and only that method assigns it.
		/// </summary>
		public ISearchResponse SearchResponse { get; private set; }

		public override FormCategory FormCategory => FormCategory.QueryResult;

		public void InitialiseParent(ISearchResponse parent)
		{
			SearchResponse = parent;
		}

		public void LoadValues()
		{
			if (!_hasLoaded && Data != null)
			{
				// If this binding throws, _hasLoaded stays false, so a later LoadValues call tries
				// the whole binding again.
				LoadValue(Data, BindingType.Inbound);
				_hasLoaded = true;
			}
		}
	}
}
