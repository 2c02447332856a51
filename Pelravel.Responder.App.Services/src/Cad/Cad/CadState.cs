/*
 * Book-on lifecycle of a CAD session, plus an Unloaded state.
 */
namespace Pelravel.Responder.App.Services.Cad.Cad
{
    public enum CadState
    {
        BookingOn,
        BookedOn,
        BookingOff,
        BookedOff,
        Unloaded
    }
}
