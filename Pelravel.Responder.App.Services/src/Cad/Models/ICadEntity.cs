/*
 * Base contract for CAD objects that raise an event when their contents change.
 */
namespace Pelravel.Responder.App.Services.Cad.Models
{
    public interface ICadEntity
    {
        event EventHandler? ContentsChanged;
    }
}
