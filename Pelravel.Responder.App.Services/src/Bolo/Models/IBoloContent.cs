/*
 * Base for alert objects that raise an event when their contents change.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public interface IBoloContent
    {
        event EventHandler? ContentsChanged;
    }
}
