/*
 * Supplies internal form fields for manual jurisdiction entry. The agency key is optional and
 * defaults to null.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface ICadJurisdictionManualFieldProvider
{
    IEnumerable<IInternalField> GetFields(string agencyKey = null);
}
