/*
 * Wraps one search response item as a form-backed result. The DTO constructor forwards the item's
 * id, data and alerts, with category.IsRms() as the RMS flag, to the main constructor. The main
 * constructor hands these to the base class and keeps the summary, master entity and associated
 * records alongside. LoadValue feeds one JSON root first to the sections and then to the summary
 * fields. GetEntityData later reads the loaded values back out as storage JSON for the master
 * entity.
 */
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <inheritdoc/>
    public class SearchResult
        : BaseSearchResult<
            IInternalSection,
            ISection
        >,
        ISearchResult,
        IEntitySource
    {
        /// <summary>
        /// Kept in its internal form so LoadValue can call LoadValues on it; Summary exposes the
        /// same object through the public interface.
        /// </summary>
        private readonly ISearchResultSummaryInternal _summary;
        /// <summary>
        /// Null when the spec names no master entity; GetEntityData then always returns null.
        /// </summary>
        private readonly MasterEntity? _masterEntity;
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResult"/> class.
        /// </summary>
        public SearchResult(
            ResponseItem dto,
            SearchDatabaseCategory category,
            StandardSearchResultSpec spec,
            ISearchResultSummaryInternal summary,
            IReadOnlyCollection<IInternalSection> sections,
            IAssociatedRecords associatedRecords,
            ILogger<SearchResult> logger
        )
            : this(
                dto.Id,
                dto.Data as JToken,
                dto.Alerts,
                category.IsRms(),
                spec,
                summary,
                sections,
                associatedRecords,
                logger
            )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResult"/> class.
        /// </summary>
        public SearchResult(
            string? id,
            JToken? data,
            IEnumerable<Alert>? alerts,
            bool isRmsResult,
            StandardSearchResultSpec spec,
            ISearchResultSummaryInternal summary,
            IReadOnlyCollection<IInternalSection> sections,
            IAssociatedRecords associatedRecords,
            ILogger<SearchResult> logger
        )
            : base(logger, id, data, isRmsResult, spec, sections, SearchAlertSummary.CreateSingleResultSummary(alerts))
        {
            // Taken from the spec once; neither this nor ResultType changes after construction.
            _masterEntity = spec.MasterEntity;
            ResultType = spec.ResultType;

            _summary = summary;

            AssociatedRecords = associatedRecords;
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<ISection> Sections => Children;

        /// <inheritdoc/>
        public ISearchResultSummary Summary => _summary;

        /// <inheritdoc/>
        public SearchResultType ResultType { get; }

        /// <inheritdoc/>
        public IAssociatedRecords AssociatedRecords { get; }

        /// <inheritdoc/>
        public override void LoadValue(
            JToken? root,
            BindingType bindingType,
            NodeLoadOptions loadOptions,
            IFormUpdateContext context
        )
        {
            // The base loads the sections first, then the summary reads its display fields from
            // the same root, so both reflect the same response data.
            base.LoadValue(root, bindingType, loadOptions, context);
            _summary.LoadValues(root, context);
        }

        /// <inheritdoc />
        public IEntityData? GetEntityData()
        {
            // Holds the base class's Lock for the whole save so the storage snapshot is built
            // under that lock.
            lock (Lock)
            {
                if (_masterEntity != null)
                {
                    var data = new JObject();
                    // Each call writes into a fresh object using Storage bindings, so callers
                    // never share the returned JSON.
                    SaveValue(data, BindingType.Entity);

                    // Pairs the snapshot with the result's Id and the RMS flag fixed at
                    // construction.
                    return new EntityData(Id, _masterEntity.Value, IsRmsResult, data);
                }

                // Without a master entity there is no entity data, even after values are loaded.
                return null;
            }
        }

        /// <inheritdoc />
        public MasterEntity? GetMasterEntity()
        {
            return _masterEntity;
        }
    }

}
