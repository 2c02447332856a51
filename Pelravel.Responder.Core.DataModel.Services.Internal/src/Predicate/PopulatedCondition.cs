/*
 * The inverse of EmptyCondition: true once the field is populated, with the same complete-status
 * subscription.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class PopulatedCondition : EmptyCondition
    {
        public PopulatedCondition(IInternalField field) : base(field)
        {
        }

        protected override bool Evaluate()
        {
            return !base.Evaluate();
        }
    }
}
