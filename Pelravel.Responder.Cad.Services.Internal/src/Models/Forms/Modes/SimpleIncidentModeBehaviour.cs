/*
 * Sets the field Visible or Hidden once, on activation, from the IRF behaviour's
 * ShowSimpleIncidentTypeChoice flag. Nothing is subscribed, so the mode does not follow later
 * changes.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class SimpleIncidentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        #region Constructors and Destructor

        public SimpleIncidentModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
        {
            // The flag is read once here. A later change to ShowSimpleIncidentTypeChoice does not
            // affect this instance, even on reactivation.
            _formMode = irfBehaviour.ShowSimpleIncidentTypeChoice ?
                FormMode.Visible : FormMode.Hidden;
        }

        #endregion
        
        #region Fields

        private readonly FormMode _formMode;

        #endregion

        #region Public Methods and Operators

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            field.SetIntrinsicMode(new FieldMode(_formMode), context);
        }

        #endregion
    }
}
