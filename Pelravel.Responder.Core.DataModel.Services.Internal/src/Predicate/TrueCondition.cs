/*
 * A condition whose value is always true and which observes nothing, so activation and
 * deactivation have no work to do.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    /// <summary>
    /// A predicate that always evaluates to true
    /// </summary>
    public class TrueCondition : BaseCondition
    {
        private static TrueCondition? s_default;
        /// <summary>
        /// A shared instance created on first access; the class keeps its public parameterless
        /// constructor, so other instances can also exist.
        /// </summary>
        public static TrueCondition Default => s_default ??= new TrueCondition();

        protected override bool Evaluate()
        {
            return true;
        }

        protected override void ActivateInternal()
        {
        }

        public override void Deactivate()
        {
        }
    }
}
