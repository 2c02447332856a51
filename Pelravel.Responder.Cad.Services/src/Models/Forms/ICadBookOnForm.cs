/*
 * Book-on form that edits CadBookOnUserParams and exposes its role field separately.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadBookOnForm : ICadForm<CadBookOnUserParams>, IEditableForm
{
    IField RoleField { get; }
}
