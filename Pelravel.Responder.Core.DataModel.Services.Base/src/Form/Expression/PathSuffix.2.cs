/*
 * Models a typed suffix on a path expression, such as a choice, list, address, range or sealed
 * component. It keeps the raw text and a name with any leading colon removed. Equality, hashing
 * and ToString all work on the raw text.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression
{
    public class PathSuffix
    {
        public PathSuffix(SuffixType suffixType, string value)
        {
            Type = suffixType;
            Value = value;
            // For ":street", Value stays ":street" and Name becomes "street". Text without a colon
            // is used unchanged.
            Name = RemovePrefix(value);
        }

        private string RemovePrefix(string value)
        {
            if (!value.StartsWith(":"))
            {
                return value;
            }

            return value[1..];
        }
        
        public SuffixType Type { get; }
        public string Value { get; }
        public string Name { get; } // Value minus colon prefix if present
        
        public enum SuffixType
        {
            ChoiceComponent,
            ListComponent,
            AddressComponent,
            RangeComponent,
            SealedComponent,
        }

        // IMPLEMENTATION FOR EQUALITY
        protected bool Equals(PathSuffix other)
        {
            // Compares Value, not Name, so suffixes ":x" and "x" of the same type are not equal.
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

            return Equals((PathSuffix)obj);
        }

        public override int GetHashCode()
        {
            unchecked 
            {
                return ((int)Type * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Returns the raw text, including any colon prefix.
        /// </summary>
        public override string ToString() => Value;
    }
}
