/*
 * Decides whether the incident type field is shown. With no simple incident type field configured
 * it is always Visible. With one configured, it is shown only while the incident initiate's preset
 * type is IRF. Activate stores the field, subscribes to changes on the simple field when present
 * and evaluates once. Deactivate removes that handler.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class IncidentTypeModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        #region Constructors and Destructor

        public IncidentTypeModeBehaviour(IFormIRFBehaviourInternal irfBehaviour)
        {
            _irfBehaviour = irfBehaviour;
        }

        #endregion
        
        #region Fields

        private readonly IFormIRFBehaviourInternal _irfBehaviour;

        #endregion

        #region Public Properties

        public IInternalField Field { get; private set; }

        #endregion

        #region Public Methods and Operators

        public override void Activate(IInternalField node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            // Field is stored before Evaluate because Evaluate dereferences it. Setting it
            // afterwards would fail on the first evaluation.
            Field = node;
            if (_irfBehaviour.SimpleIncidentTypeField != null)
            {
                _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged += SimpleIncidentTypeFieldOnInternalValueChanged;
            }
            Evaluate(context);
        }

        public override void Deactivate()
        {
            if (_irfBehaviour.SimpleIncidentTypeField != null)
            {
                _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged -= SimpleIncidentTypeFieldOnInternalValueChanged;
            }
            base.Deactivate();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each change on the simple field re-reads the incident initiate through
        /// GetIncidentInitiate, so the result follows its current preset type.
        /// </summary>
        private void SimpleIncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            Evaluate(context);
        }

        private void Evaluate(IFormUpdateContext context)
        {
            Field.SetIntrinsicMode(new FieldMode(EvaluateMode()), context);
        }

        private FormMode EvaluateMode()
        {
            // Hide if SimpleIncidentTypeField is configured and preset type is not IRF
            if (_irfBehaviour.SimpleIncidentTypeField != null)
            {
                // When GetIncidentInitiate returns null, presetType is null and therefore not IRF,
                // so the field is Hidden. Example: simple field configured and no initiate gives
                // Hidden, while an initiate with preset IRF gives Visible.
                var presetType = _irfBehaviour.GetIncidentInitiate()?.PresetType;
                if(presetType != IncidentInitiatePresetType.IRF)
                {
                    return FormMode.Hidden;
                }
            }
            
            // Reached either when no simple field is configured or when the preset type is IRF.
            return FormMode.Visible;
        }

        #endregion
    }
}
