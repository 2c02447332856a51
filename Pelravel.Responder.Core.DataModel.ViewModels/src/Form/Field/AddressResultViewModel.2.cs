/*
 * Builds one row of an address-suggestion list from a GIS result and precomputes bold highlight
 * spans over its matched address text wherever the user's address or city search terms appear. The
 * constructor calls GenerateHighlights once. It finds case-insensitive occurrences of each
 * non-blank term and turns each into a bold span as long as that term. It then passes the list to
 * CombineHighlights, which sorts the spans and folds overlapping or touching ones together, so the
 * view receives a single ordered list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressResultViewModel : ViewModelBase
{
    public AddressResultViewModel(IGisSuggestAddressResult result, string addressSearch, string citySearch)
    {
        Result = result;
        // Highlights are computed once here from the result's matched address, and nothing
        // recomputes them later.
        Highlights = GenerateHighlights(Result.AddressMatch, addressSearch, citySearch);
    }

    public IGisSuggestAddressResult Result { get; }

    public string AddressMatch => Result.AddressMatch;

    [SuppressMessage("ReSharper", "ReturnTypeCanBeEnumerable.Local")]
    public IReadOnlyList<TextHighlightDefinition> Highlights { get; }

    private static IReadOnlyList<TextHighlightDefinition> GenerateHighlights(
        string address, string addressSearch, string citySearch)
    {
        List<TextHighlightDefinition> highlights = [];
        if (!string.IsNullOrWhiteSpace(address))
        {
            if (!string.IsNullOrWhiteSpace(addressSearch))
            {
                // Each index the keyword search yields becomes the start of a bold span whose
                // length is the search term's length.
                IEnumerable<TextHighlightDefinition> addressHighlights = address
                    .GetIndexesOfKeyword(addressSearch, StringComparison.OrdinalIgnoreCase)
                    .Select(x => CreateHighlightDefinition(x, addressSearch.Length));

                highlights.AddRange(addressHighlights);
            }

            if (!string.IsNullOrWhiteSpace(citySearch))
            {
                // The city term is also searched in the address text, so its spans can overlap or
                // interleave with the address term's spans.
                IEnumerable<TextHighlightDefinition> cityHighlights = address
                    .GetIndexesOfKeyword(citySearch, StringComparison.OrdinalIgnoreCase)
                    .Select(x => CreateHighlightDefinition(x, citySearch.Length));

                highlights.AddRange(cityHighlights);
            }
        }

        return CombineHighlights(highlights);
    }

    private static IReadOnlyList<TextHighlightDefinition> CombineHighlights(
        IReadOnlyList<TextHighlightDefinition> original)
    {
        if (original.Count <= 1)
        {
            return original;
        }

        List<TextHighlightDefinition> combined = [];

        // Sorting by start index merges spans from both searches into one order, so each span only
        // needs comparing with the current run.
        TextHighlightDefinition primary = original.OrderBy(x => x.Index).First();
        combined.Add(primary);

        foreach (TextHighlightDefinition secondary in original.OrderBy(x => x.Index).Skip(1))
        {
            // A span that starts at or before the current span's NextIndex is folded into it with
            // Expand; any later span starts a new run.
            if (secondary.Index <= primary.NextIndex)
            {
                primary.Expand(secondary.Index, secondary.Length);
            }
            else
            {
                combined.Add(secondary);
                primary = secondary;
            }
        }

        return combined;
    }

    private static TextHighlightDefinition CreateHighlightDefinition(int index, int length)
    {
        return new TextHighlightDefinition(index, length, new TextHighlightStyle { IsBold = true });
    }
}
