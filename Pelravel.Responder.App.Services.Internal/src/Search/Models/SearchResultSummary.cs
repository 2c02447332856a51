/*
 * Holds the optional title, subtitle and detail fields that summarise a search result, and loads
 * them all from a response's JSON using display bindings. The fields are set once in the
 * constructor. LoadValues fills them, and the read-only properties expose those same field objects
 * to callers.
 */
using Pelravel.Responder.App.Services.Internal.Search.Extensions;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <inheritdoc />
    public class SearchResultSummary : ISearchResultSummaryInternal
    {
        /// <summary>
        /// Null means the summary has no title; LoadValues then skips it.
        /// </summary>
        private readonly IInternalPrimitiveField? _title;
        private readonly IReadOnlyCollection<IInternalPrimitiveField>? _subtitles;
        /// <summary>
        /// Any of the three may be null and is then skipped; an empty collection loads nothing.
        /// </summary>
        private readonly IReadOnlyCollection<IInternalPrimitiveField>? _fields;

        /// <inheritdoc />
        public SearchResultSummary(
            IInternalPrimitiveField? title,
            IReadOnlyCollection<IInternalPrimitiveField>? subtitles,
            IReadOnlyCollection<IInternalPrimitiveField>? fields
        )
        {
            _title = title;
            _subtitles = subtitles;
            _fields = fields;

        }

        /// <inheritdoc />
        public IPrimitiveField? Title => _title;
        /// <inheritdoc />
        public IReadOnlyCollection<IPrimitiveField>? Subtitles => _subtitles;
        /// <inheritdoc />
        public IReadOnlyCollection<IPrimitiveField>? Fields => _fields;

        /// <inheritdoc />
        public void LoadValues(JToken? root, IFormUpdateContext context)
        {
            // Title, subtitles and then fields each read their own value from the same root with
            // Display binding, in that order.
            _title?.LoadValue(root, BindingType.Data, context);
            _subtitles?.ForEach(x => x.LoadValue(root, BindingType.Data, context));
            _fields?.ForEach(x => x.LoadValue(root, BindingType.Data, context));
        }
    }
}
