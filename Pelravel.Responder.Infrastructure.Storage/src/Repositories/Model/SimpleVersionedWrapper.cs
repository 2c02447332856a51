/*
 * Pairs a value with its format version string. GetValue compares that string exactly with the
 * expected one and throws FormatException on a mismatch, or, with the flag false, returns the
 * value regardless.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Model
{
    public class SimpleVersionedWrapper<T>
    {
        public string Version { get; set; }

        public T Value { get; set; }

        public T GetValue(string expectedVersion, bool throwOnUnexpectedFormat = true)
        {
            var actual = Version;
            if (!Equals(expectedVersion, actual))
            {
                if (throwOnUnexpectedFormat)
                {
                    throw new FormatException($"Unexpected format version, expected {expectedVersion}, found {actual}");
                }
            }
            return Value;
        }
    }
}
