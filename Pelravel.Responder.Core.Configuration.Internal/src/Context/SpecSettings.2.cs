/*
 * Settings holder with one optional base URL string, null when unset.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.Context;

public class SpecSettings
{
    public string? BaseUrl { get; set; }
}
