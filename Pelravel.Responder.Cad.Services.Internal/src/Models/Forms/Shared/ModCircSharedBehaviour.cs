/*
 * Works out, for the selected incident type, which modifying-circumstance codes are allowed, which
 * value to force and which mode the modifying circumstances field should have, then pushes the
 * result to registered listeners. It watches the incident type field only while it has listeners.
 * The first registration subscribes and recalculates, and removing the last listener unsubscribes.
 * RecalculateValues chooses between three cases: no incident type, an incident initiate whose
 * preset is not IRF, or a lookup of the valid IRFs for the selected type. Every path ends by
 * notifying all listeners.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field.Choices;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Extensions.Linq.Enumerables;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared
{
    public class ModCircSharedBehaviour : IModCircSharedBehaviourInternal
    {
        #region Fields

        private readonly IFormIRFBehaviourInternal _irfBehaviour;

        /// <summary>
        /// Listeners are notified in registration order. Each one receives the same update context
        /// that triggered the recalculation.
        /// </summary>
        private readonly IList<IModCirBehaviourListener> _listeners;

        #endregion

        #region Constructors and Destructor

        public ModCircSharedBehaviour(IFormIRFBehaviourInternal irfBehaviour)
        {
            _irfBehaviour = irfBehaviour;
            _listeners = new List<IModCirBehaviourListener>();
            Codes = new List<Code>();
            // Until the first recalculation the field is Hidden, with no codes and a null Value.
            FieldMode = new FieldMode(FormMode.Hidden, null);
        }

        #endregion

        #region Public Properties

        public IInternalChoiceField ModCirField => _irfBehaviour.ModifyingCircumstancesField;

        public IEnumerable<Code> Codes { get; private set; }

        public FieldMode FieldMode { get; private set; }

        public Code Value { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Register a listener for value changes.
        /// </summary>
        /// <param name="listener">Listener to raise events to.</param>
        /// <param name="context">Update context of register call.</param>
        public void RegisterListener(IModCirBehaviourListener listener, IFormUpdateContext context)
        {
            // The subscription and the first recalculation happen only when TryAdd succeeds and
            // the list then holds exactly one listener. The new listener is already in the list,
            // so it is notified during this call.
            if (_listeners.TryAdd(listener))
            {
                // first
                if (_listeners.Count == 1)
                {
                    _irfBehaviour.IncidentTypeField.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;
                    RecalculateValues(context);
                }
            }
        }

        /// <summary>
        /// UnRegister a listener for value changes.
        /// </summary>
        /// <param name="listener">Listener to no longer raise events to.</param>
        public void UnRegisterListener(IModCirBehaviourListener listener)
        {
            if (_listeners.Remove(listener))
            {
                // last
                if (_listeners.Count == 0)
                {
                    // After the last listener leaves, Codes, Value and FieldMode stay as last
                    // computed until a listener registers again.
                    _irfBehaviour.IncidentTypeField.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;
                }
            }
        }

        #endregion

        #region Methods

        private void RaiseValueChanges(IFormUpdateContext context)
        {
            _listeners.ForEach(x => x.OnModCirValuesChanged(context));
        }

        private void IncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            RecalculateValues(context);
        }

        private void RecalculateValues(IFormUpdateContext context)
        {
            // A cleared incident type resets to all of the field's codes, Hidden and no value, and
            // listeners are still told.
            if(_irfBehaviour.IncidentTypeField.Value == null)
            {
                ResetValues();
                RaiseValueChanges(context);
                return;
            }

            // IncidentInitiate
            var incidentInitiate = _irfBehaviour.GetIncidentInitiate();
            // Matches only a non-null initiate whose preset is not IRF. A null initiate falls
            // through to the IRF lookup. On this path Codes keeps its previous value and only
            // Value and FieldMode change.
            if (incidentInitiate is { PresetType: not IncidentInitiatePresetType.IRF })
            {
                // modify has been lost, this is read only, use value immediately
                Value = ModCirField.CodeTable.GetCodeById(incidentInitiate.ModCirKey);
                FieldMode = new FieldMode(FormMode.Hidden, null);
                RaiseValueChanges(context);
                return;
            }
            
            // calculate codes
            var codes = GetModifyingCircumstancesCodes(out var containsNull);
            Codes = codes;

            // switch
            if(codes.Count == 0)
            {
                Value = null;
                FieldMode = new FieldMode(FormMode.Disabled, null);
            }
            else if (codes.Count == 1 && containsNull == false)
            {
                // Value = only permitted
                Value = codes[0];
                FieldMode = new FieldMode(FormMode.ReadOnly, null);
            }
            else
            {
                // field editable if any code are null
                FieldMode = containsNull ? new FieldMode(FormMode.Editable, null) : new FieldMode(FormMode.Visible, null);
                Value = null;
            }
            
            RaiseValueChanges(context);
        }

        private void ResetValues()
        {
            Codes = ModCirField.Codes;
            FieldMode = new FieldMode(FormMode.Hidden, null);
            Value = null;
        }

        /// <summary>
        /// IRFs with a null key only set containsNull. Keys whose code is missing or fails IsValid
        /// are dropped silently. Duplicate codes are not merged, so two IRFs with the same key
        /// count as two codes and do not reach the ReadOnly case.
        /// </summary>
        private List<Code> GetModifyingCircumstancesCodes(out bool containsNull)
        {
            containsNull = false;
            var codes = new List<Code>();
            foreach (var irf in GetFilteredIRF())
            {
                if (irf.ModifyingCircumstanceKey == null)
                {
                    containsNull = true;
                    continue;
                }
                var code = ModCirField.CodeTable.GetCodeById(irf.ModifyingCircumstanceKey);
                if (code != null && code.IsValid())
                {
                    codes.Add(code);
                }   
            }
            return codes;
        }

        private IEnumerable<IRFV2> GetFilteredIRF()
        {
            // The static Equals copes with a null incident type. A null type only matches IRFs
            // whose IncidentTypeKey is also null.
            return _irfBehaviour.ValidIRFs
                .Where(x => Equals(x.IncidentTypeKey, _irfBehaviour.IncidentTypeField.Value?.Id));
        }

        #endregion
    }
}
