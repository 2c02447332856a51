/*
 * Settings object holding one base URL that configuration must supply.
 */
namespace Pelravel.Responder.Core.Configuration.Internal.Context;

public class CodeTableSettings
{
    public string BaseUrl { get; set; } = null!;
}
