/*
 * Sets the field's mode from the currently selected unit status, using a caller-supplied function
 * that maps a status Code to a FormMode. On activation it looks for the status field on the root
 * node, evaluates once and then re-evaluates on every status change. If the root is not a unit
 * status form, no mode is set and nothing is subscribed.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes
{
    public class StatusDependentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        #region Constructors and Destructor

        public StatusDependentModeBehaviour(Func<Code, FormMode> modeEvaluation)
        {
            _modeEvaluation = modeEvaluation;
        }

        #endregion
        
        #region Fields

        /// <summary>
        /// Receives the status field's Value exactly as it is, so any empty-selection case has to
        /// be handled inside this function.
        /// </summary>
        private readonly Func<Code, FormMode> _modeEvaluation;
        private IInternalChoiceField _statusField;

        #endregion

        public override void Activate(IInternalField node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            // The status field is looked up again on every activation, replacing whatever was
            // found the previous time.
            _statusField = GetStatusField(node.RootNode);
            if (_statusField != null)
            {
                _statusField.InternalValueChanged += StatusFieldOnInternalValueChanged;
                EvaluateMode(_statusField.Value, context);
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();
            if (_statusField != null)
            {
                _statusField.InternalValueChanged -= StatusFieldOnInternalValueChanged;
            }
        }

        private void StatusFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            EvaluateMode(_statusField.Value, context);
        }

        private IInternalChoiceField GetStatusField(IRootNode rootNode)
        {
            // Returns null when the root is not an ICadUnitStatusForm or when its status field is
            // not an IInternalChoiceField. Both cases leave the behaviour inactive.
            return (rootNode as ICadUnitStatusForm)?.StatusField as IInternalChoiceField;
        }
        
        private void EvaluateMode(Code selectedStatus, IFormUpdateContext context)
        {
            var mode = _modeEvaluation.Invoke(selectedStatus);
            // Node is the field passed to Activate, stored by the base class.
            Node.SetIntrinsicMode(new FieldMode(mode), context);
        }
    }
}
