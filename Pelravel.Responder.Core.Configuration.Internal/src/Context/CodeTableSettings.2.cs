/*
 * Settings holder with one optional base URL string, null when unset.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.Context;

public class CodeTableSettings
{
    public string? BaseUrl { get; set; }
}
