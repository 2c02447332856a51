/*
 * A choice filter that keeps only the codes of the active plan's jurisdictions.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

public interface IActivePlanDependentFilter : IDependentChoiceFilter
{
}
