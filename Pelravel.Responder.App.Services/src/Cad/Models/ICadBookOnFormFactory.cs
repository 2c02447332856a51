/*
 * Creates a fresh book-on form with role and monitor area fields.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;

namespace Pelravel.Responder.App.Services.Cad.Models
{
    public interface ICadBookOnFormFactory
    {
        ICadBookOnForm CreateCadBookOnForm();
    }
}
