/*
 * Lists the CAD booking states: book-on and book-off, each in progress or completed, plus
 * Unloaded.
 */
namespace Pelravel.Responder.Cad.Services.Cad;

public enum CadState
{
    BookingOn,
    BookedOn,
    BookingOff,
    BookedOff,
    Unloaded
}
