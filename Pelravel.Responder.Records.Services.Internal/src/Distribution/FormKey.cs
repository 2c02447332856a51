using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Distribution
{
    /// <summary>
    /// When receiving, sending and demultiplexing the form we need both parts of the key.
    /// The key fields are stored internally, so they can be canonicalized to avoid strange namespace separation.
    /// We lack a names namespace library or the ability to define individual namespace policies, which would be more appropriate.
    /// </summary>
    public struct FormKey
    {
        /// <summary>
        /// Creates the FormKey with consistent canonicalization
        /// </summary>
        /// <param name="id"></param>
        /// <param name="category"></param>
        public FormKey(string id, string category)
        {
            Category = CanonicalizeCategory(category);
            ID = id;
        }

        /// <summary>
        /// The canonicalized form
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// The unique identifier for a form within a category
        /// </summary>
        public string ID { get; }

        private static string CanonicalizeCategory(string rawCategory)
        {
            if (Enum.TryParse(rawCategory, ignoreCase: true, out FormCategory category))
            {
                return category.GetEnumMemberValue();
            }

            return rawCategory;
        }

        /// <summary>
        /// For debugging purposes. In production ensure only ID is used for display purposes.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => ID;
    }
}
