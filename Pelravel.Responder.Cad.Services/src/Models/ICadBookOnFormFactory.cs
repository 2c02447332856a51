/*
 * Factory that hands out ICadBookOnForm instances for the book-on flow.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadBookOnFormFactory
{
    ICadBookOnForm CreateCadBookOnForm();
}
