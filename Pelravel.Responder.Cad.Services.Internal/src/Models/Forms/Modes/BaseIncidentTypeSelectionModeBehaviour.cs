/*
 * Recomputes a field's intrinsic mode whenever the incident type changes, leaving subclasses to
 * decide what the mode is. Activate stores the field and subscribes to the IRF behaviour's
 * incident type field. It also subscribes to the simple incident type field when one exists, then
 * evaluates once so the field starts in the right mode. Deactivate removes the same handlers
 * before calling the base. Subclasses supply Evaluate, and the change handler is virtual so a
 * subclass can also react differently to a change.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public abstract class BaseIncidentTypeSelectionModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        #region Constructors and Destructor

        protected BaseIncidentTypeSelectionModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
        {
            IRFBehaviour = irfBehaviour;
        }

        #endregion

        #region Public Properties

        public IFormIRFBehaviourInternal IRFBehaviour { get; }

        public IInternalField Field { get; private set; }

        #endregion

        #region Public Methods and Operators

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            // Field must be assigned before Evaluate runs at the end of Activate, because subclass
            // Evaluate implementations dereference it.
            Field = field;
            IRFBehaviour.IncidentTypeField.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;
            // The simple incident type field is optional. When it exists it shares the same
            // handler, so a change on either field triggers one re-evaluation.
            if (IRFBehaviour.SimpleIncidentTypeField != null)
            {
                IRFBehaviour.SimpleIncidentTypeField.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;
            }
            
            Evaluate(context);
        }

        public override void Deactivate()
        {
            // Unsubscribes from exactly the fields Activate subscribed to, using the same null
            // check, so no handler is left attached to a field after deactivation.
            IRFBehaviour.IncidentTypeField.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;
            if (IRFBehaviour.SimpleIncidentTypeField != null)
            {
                IRFBehaviour.SimpleIncidentTypeField.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;
            }
            base.Deactivate();
        }

        #endregion

        #region Methods

        protected abstract void Evaluate(IFormUpdateContext context);

        protected virtual void IncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            Evaluate(context);
        }

        #endregion
    }
}
