/*
 * Code that holds a raw string in Description and exposes it as InvalidValue. Equality compares
 * that string together with the exact runtime type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Util
{
    public class InvalidCode : Code
    {
        public string InvalidValue => Description;

        public InvalidCode(string value)
        {
            Description = value;
        }

        private bool Equals(InvalidCode other)
        {
            return InvalidValue == other.InvalidValue;
        }

        /// <summary>
        /// The GetType check means an instance of a subclass never equals an InvalidCode, even when
        /// both hold the same value.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj switch
            {
                null => false,
                _ when ReferenceEquals(this, obj) => true,
                _ when obj.GetType() != GetType() => false,
                _ => Equals((InvalidCode)obj)
            };
        }

        /// <summary>
        /// A null value hashes to 0, which keeps the hash consistent with the string comparison in
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return InvalidValue == null ? 0 : InvalidValue.GetHashCode();
        }
    }
}
