/*
 * Holds the values needed to find a past search result again: the result id, the id of the search
 * input it came from, and an optional expiry time. All three are settable and nullable.
 */
namespace Pelravel.Responder.App.Services.Internal.Search.Models
{
    /// <summary>
    /// A class to contain persistable references to search results, for historical purposes.
    /// </summary>
    public class SearchResultReference
    {
        /// <summary>
        /// The result ID of the search result (currently used as document ID).
        /// </summary>
        public string? ResultId { get; set; }

        /// <summary>
        /// The input ID of the search within which the result was returned.
        /// </summary>
        public string? InputId { get; set; }

        /// <summary>
        /// The time at which this <see cref="SearchResultReference" /> is no longer valid.
        /// </summary>
        public DateTimeOffset? ExpiryDateTime { get; set; }

        /// <summary>
        /// Stores the arguments as given; none is checked.
        /// </summary>
        public SearchResultReference(string? resultId, string? inputId, DateTimeOffset? expiryDateTime)
        {
            ResultId = resultId;
            InputId = inputId;
            ExpiryDateTime = expiryDateTime;
        }

        /// <summary>
        /// Leaves ResultId, InputId and ExpiryDateTime null.
        /// </summary>
        public SearchResultReference()
        {
        }
    }
}
