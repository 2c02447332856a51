/*
 * Holds how a choice field draws its options from codes and compares two such bindings by value.
 * Equals(object) filters out null, the same reference and any other runtime type before the typed
 * Equals checks the six scalar properties and then the OrderBy contents in order. GetHashCode
 * mixes the same scalars with only the OrderBy count.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public class ChoiceFieldTypeCodeBinding : IChoiceFieldTypeCodeBinding
    {
        /// <summary>
        /// Optional properties are skipped on write when null and may be absent on read, while
        /// primaryDisplay and orderBy must be present.
        /// </summary>
        [JsonProperty("category", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public CategoryBinding Category { get; set; }
        [JsonProperty("primaryDisplay", Required = Required.Always)]
        public string PrimaryDisplay { get; set; }
        [JsonProperty("secondaryDisplay", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string SecondaryDisplay { get; set; }
        [JsonProperty("restriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Restriction { get; set; }
        [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Default { get; set; }
        [JsonProperty("filter", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Filter { get; set; }
        [JsonProperty("orderBy", Required = Required.Always)]
        public ICollection<CodeOrderBy> OrderBy { get; set; } = new Collection<CodeOrderBy>();

        protected bool Equals(ChoiceFieldTypeCodeBinding other)
        {
            // OrderBy matches when both are the same collection, including both null, or both are
            // non-null with equal items in the same order, so [a, b] and [b, a] differ, and one
            // null against a list is unequal.
            return Equals(Category, other.Category) && PrimaryDisplay == other.PrimaryDisplay && SecondaryDisplay == other.SecondaryDisplay && Restriction == other.Restriction && Default == other.Default && Filter == other.Filter && (ReferenceEquals(OrderBy, other.OrderBy) || (OrderBy != null && other.OrderBy != null && OrderBy.SequenceEqual(other.OrderBy)));
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact runtime type match is required, so a derived instance never equals a base
            // one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ChoiceFieldTypeCodeBinding)obj);
        }

        public override int GetHashCode()
        {
            // Lists of equal length but different items hash alike yet stay unequal, and a null
            // OrderBy contributes a null count.
            return HashCode.Combine(Category, PrimaryDisplay, SecondaryDisplay, Restriction, Default, Filter, OrderBy?.Count);
        }
    }
}
