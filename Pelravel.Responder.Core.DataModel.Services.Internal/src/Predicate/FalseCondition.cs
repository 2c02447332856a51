/*
 * A condition that is always false and watches nothing, so activation and deactivation do nothing.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class FalseCondition : BaseCondition
    {
        private static FalseCondition s_default;

        /// <summary>
        /// Created on first access and then shared by every caller.
        /// </summary>
        public static FalseCondition Default => s_default ?? (s_default = new FalseCondition());

        protected override bool Evaluate()
        {
            return false;
        }

        protected override void ActivateInternal()
        {
        }

        public override void Deactivate()
        {
        }
    }
}
