/*
 * Locks a field as read-only once an incident is attached to the book-on form, and otherwise
 * applies the mode given at construction. It listens to changes on its own field and on the form's
 * incident field. On every change it recomputes the mode from whether the incident field is
 * populated.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

public class BookedOnWithIncidentModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly FormMode _initialState;
    /// <summary>
    /// Taken from the CadBookOnForm root on the first activation and kept for later activations. On
    /// any other form it stays null, so HasIncident is always false and the initial mode always
    /// applies.
    /// </summary>
    private IInternalField? _incidentField;

    public BookedOnWithIncidentModeBehaviour(FormMode initialState)
    {
        _initialState = initialState;
    }

    private bool HasIncident => _incidentField is not null && _incidentField.IsPopulated;

    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        if (Node is not null)
        {
            Node.InternalValueChanged += NodeOnInternalValueChanged;
        }

        if (_incidentField is null && node.RootNodeInternal is CadBookOnForm form && form.IncidentFieldInternal is not null)
        {
            _incidentField = form.IncidentFieldInternal;
        }

        if (_incidentField is not null)
        {
            _incidentField.InternalValueChanged += IncidentFieldOnInternalValueChanged;
        }
        
        UpdateMode(context);
    }

    public override void Deactivate()
    {
        if (Node is not null)
        {
            Node.InternalValueChanged -= NodeOnInternalValueChanged;
        }

        if (_incidentField is not null)
        {
            _incidentField.InternalValueChanged -= IncidentFieldOnInternalValueChanged;
        }

        base.Deactivate();
    }

    private void NodeOnInternalValueChanged(IFormUpdateContext context)
    {
        UpdateMode(context);
    }

    private void IncidentFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        UpdateMode(context);
    }

    protected virtual void UpdateMode(IFormUpdateContext context)
    {
        // For example, with an initial state of Mandatory, an empty incident field gives Mandatory
        // and a populated one gives ReadOnly.
        Node?.SetIntrinsicMode(new FieldMode(HasIncident ? FormMode.ReadOnly : _initialState), context);
    }
}
