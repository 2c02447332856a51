/*
 * Typed suffix attached to a path, keeping the raw text as Value and a Name without one leading
 * colon.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression
{
    public class PathSuffix
    {
        public enum SuffixType
        {
            ChoiceComponent,
            ListComponent,
            AddressComponent,
            RangeComponent,
            SealedComponent
        }

        public PathSuffix(SuffixType suffixType, string value)
        {
            this.Type = suffixType;
            this.Value = value;
            this.Name = RemovePrefix(value);
        }

        /// <summary>
        /// Strips one colon only: ":street" gives "street", "::street" gives ":street", and text
        /// without a leading colon is returned as is.
        /// </summary>
        private string RemovePrefix(string value)
        {
            if (!value.StartsWith(":"))
            {
                return value;
            }

            return value.Substring(1);
        }

        public SuffixType Type { get; }
        public string Value { get; }
        public string Name { get; }

        protected bool Equals(PathSuffix other)
        {
            // Compares Value, not Name, so ":street" and "street" of the same type are different
            // suffixes.
            return Type == other.Type && Value == other.Value;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PathSuffix) obj);
        }

        public override int GetHashCode()
        {
            return ((int) Type * 397) ^ (Value != null ? Value.GetHashCode() : 0);
        }

        /// <summary>
        /// Returns the raw text, colon included.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
