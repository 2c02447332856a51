/*
 * Settings type with one settable string, BaseUrl, which stays unset until assigned.
 */
namespace Pelravel.Responder.App.Services.Internal.Bolo.Context;

public class BoloSettings
{
    public string BaseUrl { get; set; }
}
