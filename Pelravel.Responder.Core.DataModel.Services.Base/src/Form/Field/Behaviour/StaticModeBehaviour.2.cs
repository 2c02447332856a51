/*
 * Gives a field a fixed mode, which is set as its intrinsic mode when the behaviour activates.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour 
{
    public class StaticModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        private readonly FieldMode _mode;

        /// <summary>
        /// Wraps a form mode in a FieldMode so both constructors store the same kind of value.
        /// </summary>
        public StaticModeBehaviour(FormMode formMode) 
            : this(new FieldMode(formMode)) 
        {
        }

        public StaticModeBehaviour(FieldMode fieldMode) 
        {
            _mode = fieldMode;
        }


        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            // The mode is applied once, at activation. The behaviour never changes it later and
            // does not reset it on deactivation.
            field.SetIntrinsicMode(_mode, context);
        }
    }
}
