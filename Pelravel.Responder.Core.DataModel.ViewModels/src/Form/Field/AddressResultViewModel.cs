/*
 * Wraps one GIS address suggestion and works out which parts of its matched address text to show
 * in bold. The constructor computes the highlights once from the address and city search terms.
 * Each term's case-insensitive occurrences become bold ranges. The ranges are then sorted by start
 * index and merged wherever they overlap or touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.TextHighlighting;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class AddressResultViewModel : BaseViewModel
	{
		public AddressResultViewModel(IGisSuggestAddressResult result, string addressSearch, string citySearch)
		{
			Result = result;
			// Highlights are fixed at construction, so new search text needs a new instance.
			Highlights = GenerateHighlights(Result.AddressMatch, addressSearch, citySearch);
		}

		public IGisSuggestAddressResult Result { get; }

		public string AddressMatch => Result.AddressMatch;

		public IReadOnlyList<TextHighlightDefinition> Highlights { get; }

		private static IReadOnlyList<TextHighlightDefinition> GenerateHighlights(string address, string addressSearch,
			string citySearch)
		{
			var highlights = new List<TextHighlightDefinition>();
			// A blank address or a blank search term adds no ranges, and an empty list comes back.
			if (!string.IsNullOrWhiteSpace(address))
			{
				if (!string.IsNullOrWhiteSpace(addressSearch))
				{
					var textHighlightDefinitions = address.GetIndexesOfKeyword(addressSearch, StringComparison.OrdinalIgnoreCase)
						.Select(x => CreateHighlightDefinition(x, addressSearch.Length));
					highlights.AddRange(textHighlightDefinitions);
				}
				if (!string.IsNullOrWhiteSpace(citySearch))
				{
					var textHighlightDefinitions = address.GetIndexesOfKeyword(citySearch, StringComparison.OrdinalIgnoreCase)
						.Select(x => CreateHighlightDefinition(x, citySearch.Length));
					highlights.AddRange(textHighlightDefinitions);
				}
			}
			return CombineHighlights(highlights);
		}

		private static IReadOnlyList<TextHighlightDefinition> CombineHighlights(IReadOnlyList<TextHighlightDefinition> original)
		{
			// With zero or one range there is nothing to merge, so the list is returned without
			// sorting.
			if (original.Count <= 1)
			{
				return original;
			}
			var combined = new List<TextHighlightDefinition>();
			var sorted = original.OrderBy(x => x.Index).ToList();
			var accumulator = sorted[0];
			combined.Add(accumulator);
			foreach (var definition in sorted.Skip(1))
			{
				// A range starting at or before the accumulator's NextIndex is folded into it with
				// Expand instead of being added as a separate entry.
				if (definition.Index <= accumulator.NextIndex)
				{
					accumulator.Expand(definition.Index, definition.Length);
				}
				else
				{
					combined.Add(definition);
					accumulator = definition;
				}
			}
			return combined;
		}

		/// <summary>
		/// Every range gets its own new bold style.
		/// </summary>
		private static TextHighlightDefinition CreateHighlightDefinition(int index, int length) =>
			new TextHighlightDefinition(index, length, new TextHighlightStyle() {IsBold = true});
	}
}
