/*
 * Holds the outcome of a suggestion search as an error flag and a suggestion list that is never
 * null.
 */
using Pelravel.Responder.Core.LocationServices.Gis;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisSuggestedAddressResults : IGisSuggestedAddressResults
    {
        private bool _hasError;
        private IReadOnlyCollection<IGisSuggestAddressResult> _suggestions;

        public bool HasError => _hasError;

        public IReadOnlyCollection<IGisSuggestAddressResult> Suggestions => _suggestions;

        /// <summary>
        /// The object initializers can set the private fields because they run inside the class,
        /// and nothing changes the fields after creation.
        /// </summary>
        public static GisSuggestedAddressResults FromResults(IReadOnlyCollection<IGisSuggestAddressResult> results)
        {
            return new GisSuggestedAddressResults
            {
                _hasError = false,
                _suggestions = results
            };
        }

        /// <summary>
        /// The exception is not kept, so an error and a cancellation both yield an empty list and
        /// differ only in HasError.
        /// </summary>
        public static GisSuggestedAddressResults FromError(Exception ex)
        {
            return new GisSuggestedAddressResults
            {
                _hasError = true,
                _suggestions = new List<IGisSuggestAddressResult>()
            };
        }

        public static GisSuggestedAddressResults FromCancelled()
        {
            return new GisSuggestedAddressResults
            {
                _hasError = false,
                _suggestions = new List<IGisSuggestAddressResult>()
            };
        }
    }
}
