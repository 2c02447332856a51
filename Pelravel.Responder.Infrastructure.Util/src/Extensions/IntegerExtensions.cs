/*
 * Gives a remainder that is never negative for a positive divisor: for (-1).Mod(5), the remainder
 * -1 becomes -1 + 5 = 4.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class IntegerExtensions
{
    public static int Mod(this int dividend, int divisor)
    {
        var remainder = dividend % divisor;

        return remainder >= 0 ? remainder : remainder + divisor;
    }
}
