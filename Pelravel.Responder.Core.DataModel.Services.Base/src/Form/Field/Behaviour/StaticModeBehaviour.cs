/*
 * Gives a field a fixed mode by setting it as the field's intrinsic mode once on activation;
 * nothing is undone on deactivation.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class StaticModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        private readonly FieldMode _mode;

        /// <summary>
        /// Wraps a form mode in a field mode with no completeness stages; the cast picks the
        /// constructor overload that takes a stage collection.
        /// </summary>
        public StaticModeBehaviour(FormMode formMode) : this(new FieldMode(formMode, (IEnumerable<CompletenessStage>?) null))
        {
        }

        public StaticModeBehaviour(FieldMode fieldMode)
        {
            _mode = fieldMode;
        }

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            field.SetIntrinsicMode(_mode, context);
        }
    }
}
