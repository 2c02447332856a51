/*
 * Computes a remainder that, for a positive divisor, always lies between 0 and divisor−1, unlike
 * the % operator, which keeps the dividend's sign. For example, (-7).Mod(3) gives -1 + 3 = 2.
 */
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class IntegerExtensions
{
    [SuppressMessage("ReSharper", "BuiltInTypeReferenceStyle")]
    public static int Mod(this int value1, int value2)
    {
        int result = value1 % value2;
        return result >= 0 ? result : result + value2;
    }
}
