/*
 * Builds display names from an IUser by passing its name parts to
 * TextUtil.ConcatenateWithSeparator with a single-space separator; the full form puts MiddleName
 * between first and last.
 */
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Infrastructure.Identity.User;

public static class IUserExtensions
{
    public static string FirstAndLastNamesCombined(this IUser user)
    {
        return TextUtil.ConcatenateWithSeparator(" ", user.FirstName, user.LastName);
    }

    public static string AllNamesCombined(this IUser user)
    {
        return TextUtil.ConcatenateWithSeparator(" ", user.FirstName, user.MiddleName, user.LastName);
    }
}
