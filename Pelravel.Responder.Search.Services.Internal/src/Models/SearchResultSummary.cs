/*
 * Holds the title, subtitle and field nodes of a search result summary and exposes them through
 * the public field interfaces. It fills their values from a result's JSON on request.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Search.Services.Internal.Models;

public class SearchResultSummary(
    IInternalPrimitiveField title,
    IReadOnlyCollection<IInternalPrimitiveField> subtitles,
    IReadOnlyCollection<IInternalPrimitiveField> fields)
    : ISearchResultSummaryInternal
{
    private readonly IInternalPrimitiveField _title = title;
    private readonly IReadOnlyCollection<IInternalPrimitiveField> _subtitles = subtitles;
    private readonly IReadOnlyCollection<IInternalPrimitiveField> _fields = fields;
    
    public IPrimitiveField Title => _title;

    public IReadOnlyCollection<IPrimitiveField> Subtitles => _subtitles;

    public IReadOnlyCollection<IPrimitiveField> Fields => _fields;

    /// <summary>
    /// Every node loads from the same root with default binding and the shared update context. A
    /// null title, or one that is not an IInternalNode, is skipped. Null subtitle or field
    /// collections are skipped, but each element in them is cast directly, so an element that is
    /// not an IInternalNode throws InvalidCastException.
    /// </summary>
    public void LoadValues(JToken root, IFormUpdateContext context)
    {
        (_title as IInternalNode)?.LoadValue(root, BindingType.Default, context);
        _subtitles?.ForEach(x => ((IInternalNode)x).LoadValue(root, BindingType.Default, context));
        _fields?.ForEach(x => ((IInternalNode)x).LoadValue(root, BindingType.Default, context));
    }
}
