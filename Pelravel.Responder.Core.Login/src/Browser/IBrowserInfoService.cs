/*
 * Reports whether an inline browser is available on this device.
 */
namespace Pelravel.Responder.Core.Login.Browser;

public interface IBrowserInfoService
{
    bool IsInlineBrowserAvailable { get; }
}
