/*
 * Works out which modifying circumstance codes to offer, how the field should behave and any
 * preset value. It bases these on the IRF behaviour's candidate IRFs and the selected incident
 * type. The IRF behaviour must be initialized first, because its fields are read with
 * null-forgiving access. Incident type changes are watched only while at least one listener is
 * registered: the first registration subscribes and computes at once, and the last removal
 * unsubscribes. Every recomputation notifies all listeners.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;

public class ModCircSharedBehaviour : IModCircSharedBehaviourInternal
{
    private readonly IFormIRFBehaviourInternal _irfBehaviour;
    private readonly IList<IModCirBehaviourListener> _listeners;

    public ModCircSharedBehaviour(IFormIRFBehaviourInternal irfBehaviour)
    {
        _irfBehaviour = irfBehaviour;
        _listeners = new List<IModCirBehaviourListener>();

        Codes = new List<Code>();
        // Starts hidden with no codes until the first listener triggers a calculation.
        FieldMode = new FieldMode(FormMode.Hidden);
    }

    public IInternalChoiceField ModCirField => _irfBehaviour.ModifyingCircumstancesField!;
    
    /// <inheritdoc />
    public IEnumerable<Code> Codes { get; private set; }
    
    /// <inheritdoc />
    public FieldMode FieldMode { get; private set; }

    /// <inheritdoc />
    public Code? Value { get; private set; }

    public void RegisterListener(IModCirBehaviourListener listener, IFormUpdateContext context)
    {
        // A duplicate registration neither resubscribes nor recalculates. Only the first listener
        // added turns on tracking.
        if (_listeners.TryAdd(listener) && _listeners.Count == 1)
        {
            _irfBehaviour.IncidentTypeField!.InternalValueChanged += IncidentTypeFieldOnInternalValueChanged;
            RecalculateValues(context);
        }
    }

    public void UnRegisterListener(IModCirBehaviourListener listener)
    {
        // Unsubscribes only when the last listener leaves, mirroring the first-add subscription.
        if (_listeners.Remove(listener) && _listeners.Count == 0)
        {
            _irfBehaviour.IncidentTypeField!.InternalValueChanged -= IncidentTypeFieldOnInternalValueChanged;
        }
    }

    private void RaiseValueChanges(IFormUpdateContext context)
    {
        // Notifies in registration order.
        _listeners.ForEach(x => x.OnModCirValuesChanged(context));
    }

    private void IncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        RecalculateValues(context);
    }

    private void RecalculateValues(IFormUpdateContext context)
    {
        // if flow happens with no incident type
        if (_irfBehaviour.IncidentTypeField!.Value is null)
        {
            ResetValues();
        }
        else
        {
            // With an initiate whose preset is not ModCirOnly, the value comes from the initiate's
            // ModCirKey. Codes keeps whatever it held before.
            var incidentInitiate = _irfBehaviour.GetIncidentInitiate();

            // if preset values are set for the mod cir, we are hiding it and using the value directly from the incident type
            if (incidentInitiate is not null && incidentInitiate.PresetType != IncidentInitiatePresetType.ModCirOnly)
            {
                // get the mod cir from the incident initiate
                Value = ModCirField.CodeTable?.GetCodeById(incidentInitiate.ModCirKey);

                // this is always hidden if we are here. So we always assign a Hidden Field Mode. What happens to the
                // value passed in through the preset is based on the IncidentInitiate.PresetType
                FieldMode = new FieldMode(FormMode.Hidden);
            }


            // The preset type can request that we just show a set of mod cirs if we get here
            else
            {
                // Reached when no initiate is selected or its preset is ModCirOnly, so the offered
                // codes come from the IRFs for the current incident type.
                var codes = GetModifyingCircumstancesCodes(out var containsNull);
                Codes = codes;

                // This also covers the case where every matching IRF has no circumstance key,
                // which gives no codes with containsNull true and still removes the field.
                if (codes.Count == 0)
                {
                    Value = null;

                    // our agency and role does not have any for this initiate type so hide the control
                    FieldMode = new FieldMode(FormMode.Removed);
                }
                else if (codes.Count == 1 && !containsNull)
                {
                    // One code and no keyless IRF means there is only one valid answer, so it is
                    // fixed and shown read-only.
                    var code = codes[0];
                    Value = code;

                    FieldMode = new FieldMode(FormMode.ReadOnly);
                }
                else
                {
                    // For example, codes {A, B} plus an IRF without a key gives Editable, because
                    // leaving it empty still matches an IRF. Without that keyless IRF the field is
                    // Required.
                    FieldMode = containsNull
                        ? new FieldMode(FormMode.Optional)
                        : new FieldMode(FormMode.Required);
                    Value = null;
                }
            }
        }

        // Listeners are told on every recalculation, even when nothing changed.
        RaiseValueChanges(context);
    }

    private void ResetValues()
    {
        // With no incident type, the field's full code list is offered but stays hidden.
        Codes = ModCirField.Codes;
        FieldMode = new FieldMode(FormMode.Hidden);
        Value = null;
    }

    /// <summary>
    /// containsNull reports whether any matching IRF has no circumstance key. Keys missing from the
    /// code table or failing IsValid are dropped silently.
    /// </summary>
    private List<Code> GetModifyingCircumstancesCodes(out bool containsNull)
    {
        containsNull = false;

        var codes = new List<Code>();
        
        var irfBehaviourFilteredIRF = GetFilteredIRF();

        foreach (var irf in irfBehaviourFilteredIRF)
        {
            if (irf.ModifyingCircumstanceKey is null)
            {
                containsNull = true;
            }
            else
            {
                var code = ModCirField.CodeTable?.GetCodeById(irf.ModifyingCircumstanceKey);
            
                if (code is not null && code.IsValid())
                    codes.Add(code);
            }
        }

        return codes;
    }

    private IEnumerable<IRFV2> GetFilteredIRF()
    {
        // Filters by incident type Id only. The circumstance field's current value plays no part
        // here.
        return _irfBehaviour.ValidIRFs.Where(x =>
            Equals(x.IncidentTypeKey, _irfBehaviour.IncidentTypeField!.Value?.Id));
    }
}
