/*
 * Maps a search-result mode onto form modes. Visible becomes read-only, Hidden becomes hidden, and
 * any other value falls back to read-only, and the blocking variant wraps that same mapping.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults
{
    public static class ResultModeExtensions
    {
        public static FormMode ToFormMode(this ResultMode resultMode)
        {
            // The discard arm catches values outside the named members, such as a cast integer, so
            // no input throws.
            return resultMode switch
            {
                ResultMode.Visible => FormMode.ReadOnly,
                ResultMode.Hidden => FormMode.Hidden,
                _ => FormMode.ReadOnly
            };
        }

        public static BlockingFormMode ToBlockingFormMode(this ResultMode resultMode)
        {
            return new BlockingFormMode(resultMode.ToFormMode());
        }
    }
}
