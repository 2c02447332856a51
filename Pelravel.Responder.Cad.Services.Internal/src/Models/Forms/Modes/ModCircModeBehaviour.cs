/*
 * Copies the mode computed by the shared modifying-circumstances behaviour onto that behaviour's
 * ModCir field. Activate registers this object as a listener and then applies the current mode.
 * Every OnModCirValuesChanged call applies the newly computed mode. Deactivate unregisters, and
 * once the last listener is gone the shared behaviour stops watching the incident type.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class ModCircModeBehaviour : BaseBehaviour<IInternalField>, IModCirBehaviourListener, IModeBehaviour
    {
        #region Constructors and Destructor

        public ModCircModeBehaviour(IModCircSharedBehaviourInternal modCircBehaviour)
        {
            _modCircBehaviour = modCircBehaviour;
        }

        #endregion

        #region Fields

        private readonly IModCircSharedBehaviourInternal _modCircBehaviour;

        #endregion

        #region Public Methods and Operators

        public override void Activate(IInternalField node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            _modCircBehaviour.RegisterListener(this, context);
            // The shared behaviour recalculates only when the first listener registers, so later
            // listeners need this call to pick up the current FieldMode. For the first listener
            // the mode has already been applied once during registration, and applying it again
            // has no further effect.
            UpdateMode(context);
        }

        public override void Deactivate()
        {
            _modCircBehaviour.UnRegisterListener(this);
            base.Deactivate();
        }

        public void OnModCirValuesChanged(IFormUpdateContext context)
        {
            UpdateMode(context);
        }

        #endregion

        #region Methods

        private void UpdateMode(IFormUpdateContext context)
        {
            // The mode is set on the shared behaviour's ModCirField, not on the node this
            // behaviour was activated with.
            _modCircBehaviour.ModCirField.SetIntrinsicMode(_modCircBehaviour.FieldMode, context);
        }

        #endregion
    }
}
