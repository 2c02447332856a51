/*
 * Builds a mailto URI from an address, an optional subject and an optional body, then asks the
 * operating system to open it. ToMailAddress validates and assembles the string, and MailTo passes
 * the result to the shell.
 */
using System;
using System.Diagnostics;
using System.Text;

using Pelravel.Responder.Infrastructure.Util.Validation;

namespace Pelravel.Responder.Infrastructure.Util.Mail;

public static class MailHandler
{
    private const string MailToStart = "mailto:";
    private const char QueryStartChar = '?';
    private const char QueryAdditionChar = '&';
    private const string SubjectQueryParam = "subject=";
    private const string BodyQueryParam = "body=";

    /// <summary>
    /// Open a default mail client
    /// </summary>
    /// <param name="address">The address of email</param>
    /// <param name="subject">The subject</param>
    /// <param name="body">The body</param>
    /// <exception cref="ArgumentException"><paramref name="address"/> is <c>null</c> or empty, <paramref name="address"/> is not a valid email address</exception>
    public static void MailTo(string address, string? subject = null, string? body = null)
    {
        var mailToUri = ToMailAddress(address, subject, body);
        // UseShellExecute lets the operating system hand the mailto URI to whichever application
        // is registered for it. The Process object is disposed once Start returns.
        using var proc = new Process {StartInfo = {FileName = mailToUri, UseShellExecute = true}};
        proc.Start();
    }

    /// <summary>
    /// Builds a mail address <c>Uri</c> in the format:
    /// mail to:address?subject=...&amp;body=...
    /// </summary>
    /// <param name="address">The address of email</param>
    /// <param name="subject">The subject</param>
    /// <param name="body">The body</param>
    /// <exception cref="ArgumentException"><paramref name="address"/> is <c>null</c> or empty, <paramref name="address"/> is not a valid email address</exception>
    public static string ToMailAddress(
        string address,
        string? subject = null,
        string? body = null)
    {
        // A null or empty address is rejected before validation runs, and an address that fails
        // EmailValidation.Validate is rejected next. Both cases throw ArgumentException naming the
        // address parameter.
        if (string.IsNullOrEmpty(address))
        {
            throw new ArgumentException("Address cannot be null or empty", nameof(address));
        }
        if (!EmailValidation.Validate(address))
        {
            throw new ArgumentException("Address is not a valid email address", nameof(address));
        }
        var sb = new StringBuilder(MailToStart);
        sb.Append(address);
        // The subject, when present, always opens the query with '?'.
        if (subject != null)
        {
            sb.Append(QueryStartChar);
            sb.Append(SubjectQueryParam);
            sb.Append(Uri.EscapeDataString(subject));
        }

        if (body != null)
        {
            // The body joins with '&' after a subject, or opens the query with '?' when there is
            // no subject. A subject of "Hi there" with no body gives "mailto:" plus the address
            // plus "?subject=Hi%20there".
            sb.Append(subject == null ? QueryStartChar : QueryAdditionChar);
            sb.Append(BodyQueryParam);
            sb.Append(Uri.EscapeDataString(body));
        }

        // The replacement runs over the whole built string, and only spaces are converted. The
        // subject and body are already escaped, and the address is kept as given.
        sb.Replace(" ", "%20");
        return sb.ToString();
    }
}
