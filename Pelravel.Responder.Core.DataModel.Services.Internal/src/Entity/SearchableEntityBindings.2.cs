/*
 * Answers whether a set of changed bindings touches any field used as a search parameter. The set
 * of searchable field paths is built lazily from every parameter of every search in the available
 * spec, cached, and dropped when the session ends. The next access then rebuilds it from whatever
 * spec is available at that time.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class SearchableEntityBindings : ISearchableEntityBindings, ISessionAware
{
    private readonly ISpecService _specService;
    private HashSet<string>? _searchableBindings;

    public SearchableEntityBindings(ISpecService specService)
    {
        _specService = specService;
    }

    /// <summary>
    ///     Cache these bindings as they are dependent on the spec, and we don't want to generate this set being a frequently
    ///     accessed method.
    /// </summary>
    private HashSet<string> SearchableBindings => _searchableBindings ??= GetSearchableBindings();


    private HashSet<string> GetSearchableBindings()
    {
        // Flattens every search's parameters into their JSON paths; ToHashSet drops duplicates
        // when several searches use the same field.
        return _specService.AvailableSpec.RmsSearches.Values.SelectMany(x => x.Parameters)
            .Select(GetBindingString)
            .ToHashSet();
    }

    private string GetBindingString(Configuration.Models.Product.RmsSearch.Parameters.BaseParameter p)
    {
        return p.EntityBinding.JsonPath;
    }


    public bool IsSearchableParameter(ISet<IBinding>? entityChanges)
    {
        // Null or empty input gives false. Only simple primitive bindings count, matched by
        // FieldPath; any other binding kind is ignored.
        return entityChanges != null && entityChanges.Any(x =>
            x is ISimplePrimitiveBinding b && SearchableBindings.Contains(b.FieldPath));
    }

    public void SessionEnding()
    {
        // Clearing the cache forces the next lookup to rebuild the set from the spec.
        _searchableBindings = null;
    }
}
