/*
 * Decides whether a set of changed entity bindings touches any field used as a parameter of a
 * configured RMS search. It builds a set of JSON paths from every parameter of every search in the
 * current spec and keeps it until SessionEnding clears it. For paths that contain an array index
 * it also stores a form with the leading array segment replaced by "$", so primitives stored at an
 * unknown index still match. Lookups are exact string matches against this set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class SearchableEntityBindings : ISearchableEntityBindings, ISessionAware
{
    private readonly ISpecService _specService;
    private HashSet<string> _searchableBindings;

    public SearchableEntityBindings(ISpecService specService)
    {
        _specService = specService;
    }

    /// <summary>
    /// Built on first access and rebuilt on the next access after SessionEnding sets the field back
    /// to null, so it always reflects the spec that was available when it was built.
    /// </summary>
    private HashSet<string> SearchableBindings => _searchableBindings ??= GetSearchableBindings();

    private HashSet<string> GetSearchableBindings()
    {
        var searchableBindings = new HashSet<string>();
        foreach (var parameter in _specService.AvailableSpec.RmsSearches.Values
                     .SelectMany(x => x.Parameters))
        {
            var binding = GetBindingString(parameter);
            searchableBindings.Add(binding);
                
            // This is a little bit of a hack where we need to strip any array path prefixes.
            // Primitives will be stored at a specific index within an array e.g. data[0].incident.properties.offenceCodes[0] ->
            // We don't know what index the primitive will be added to, so we need to match against unspecified indexes.
            // Primitives within the array will always be in the format data[][path]
            var indexOfPrimitivePathStart = binding.IndexOf(']');
            if (indexOfPrimitivePathStart != -1)
            {
                // Remove the index of the search
                var extractedBinding = string.Concat("$".AsSpan(), binding.AsSpan(indexOfPrimitivePathStart + 1));
                // Add the extracted to our HashSet
                searchableBindings.Add(extractedBinding);
            }
        }

        return searchableBindings;
    }

    private static string GetBindingString(Configuration.Models.Product.RmsSearch.Parameters.BaseParameter p)
    {
        return p.EntityBinding.JsonPath;
    }

    public bool IsSearchableParameter(ISet<Configuration.Models.Shared.Binding.IBinding> entityChanges)
    {
        // A null or empty set gives false; otherwise the result is true as soon as one binding
        // matches.
        return entityChanges?.Any(IsSearchableParameter) == true;
    }

    /// <summary>
    /// A simple binding matches on its FieldPath, and an address binding matches if any one of its
    /// AllPaths is in the set. Every other binding type is treated as not searchable.
    /// </summary>
    private bool IsSearchableParameter(Configuration.Models.Shared.Binding.IBinding binding)
    {
        // This is either a SimplePrimitiveBinding or a AddressPrimitiveBinding
        return binding switch
        {
            Configuration.Models.Shared.Binding.ISimplePrimitiveBinding simpleBinding => SearchableBindings.Contains(
                simpleBinding.FieldPath),
            Configuration.Models.Shared.Binding.IAddressPrimitiveBinding addressBinding => addressBinding.AllPaths.Any(
                fullBinding =>
                    SearchableBindings.Contains(fullBinding)),
            _ => false,
        };
    }

    public void SessionEnding()
    {
        // Drops the cached set so the next query rebuilds it from the spec in effect for the new
        // session.
        _searchableBindings = null;
    }
}
