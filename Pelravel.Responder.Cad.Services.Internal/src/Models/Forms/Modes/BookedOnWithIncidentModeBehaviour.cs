/*
 * Makes a field read-only once the book-on form's incident field holds a value, and otherwise
 * gives it the mode passed to the constructor. Activate subscribes to value changes on the field
 * itself and, when it can be found, on the incident field. Either change re-runs UpdateMode.
 * Deactivate removes both handlers.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field.Choices;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class BookedOnWithIncidentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        
        #region Constructors and Destructor

        public BookedOnWithIncidentModeBehaviour(FormMode initialState)
        {
            _initialState = initialState;
        }

        #endregion
        
        #region Fields

        private readonly FormMode _initialState;
        private IInternalField _incidentField;

        #endregion

        /// <summary>
        /// A missing incident field counts as no incident, so the field then simply keeps its
        /// initial mode.
        /// </summary>
        private bool HasIncident => _incidentField?.IsPopulated == true;

        #region Public Methods and Operators
        
        public override void Activate(IInternalField node, IFormUpdateContext context)
        {
            base.Activate(node, context);

            if (Node != null)
            {
                Node.InternalValueChanged += NodeOnInternalValueChanged;
            }

            // The lookup runs only while nothing is cached, so later activations reuse the
            // incident field found earlier. If the root is not a CadBookOnForm or has no incident
            // field, the cache stays null and only the node's own changes trigger updates.
            if (_incidentField == null)
            {
                if (node.RootNodeInternal is CadBookOnForm { IncidentFieldInternal: not null } bookOnForm)
                {
                    _incidentField = bookOnForm.IncidentFieldInternal;
                }
            }

            if (_incidentField != null)
            {
                _incidentField.InternalValueChanged += IncidentFieldOnInternalValueChanged;
            }
            // Applies the correct mode straight away, so the field reflects an incident that is
            // already populated before any change event fires.
            UpdateMode(context);
        }

        

        public override void Deactivate()
        {
            if (Node != null)
            {
                Node.InternalValueChanged -= NodeOnInternalValueChanged;
            }
            if (_incidentField != null)
            {
                _incidentField.InternalValueChanged -= IncidentFieldOnInternalValueChanged;
            }
            base.Deactivate();
        }
        
        #endregion

        #region Methods

        private void NodeOnInternalValueChanged(IFormUpdateContext context)
        {
            UpdateMode(context);
        }
        
        private void IncidentFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            UpdateMode(context);
        }

        private void UpdateMode(IFormUpdateContext context)
        {
            // Example with initial state Editable: an empty incident field gives Editable,
            // populating it switches to ReadOnly, and clearing it returns to Editable. Nothing is
            // set while no node is attached.
            Node?.SetIntrinsicMode(HasIncident ? new FieldMode(FormMode.ReadOnly) : new FieldMode(_initialState), context);
        }

        #endregion
    }
}
