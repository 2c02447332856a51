/*
 * Treats a string as an e-mail address when System.Net.Mail.MailAddress can parse it, and rejects
 * null, empty or whitespace input first.
 */
using System.Net.Mail;

namespace Pelravel.Responder.Infrastructure.Util.Validation;

public static class EmailValidation
{
    
    /// <summary>
    /// Utilizing Microsoft's MailAddress constructor, which is based on RFC 2822 and RFC 5322
    /// </summary>
    /// <remarks>After not finding a .net library for a test, I built one around Microsoft's checks</remarks>
    /// <param name="email"></param>
    /// <returns></returns>
    public static bool Validate(string email)
    {
        if (string.IsNullOrWhiteSpace(email))
        {
            return false;
        }

        try
        {
            // Any exception counts as invalid, and whatever MailAddress accepts, including a
            // display name before the address, passes.
            _ = new MailAddress(email);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
