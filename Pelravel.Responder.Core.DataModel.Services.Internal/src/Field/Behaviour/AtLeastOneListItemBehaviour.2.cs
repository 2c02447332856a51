/*
 * Makes sure a required list field has at least one item. It checks when it is activated and again
 * whenever the list's mode or value changes, and adds one new item if the effective mode is
 * required and the list has no contents. The node is stored so that Deactivate can detach the same
 * two handlers.
 */
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;

public class AtLeastOneListItemBehaviour : BaseBehaviour<IInternalListField>
{
    IInternalListField _node;

    public override void Activate(IInternalListField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        _node = node;
        _node.InternalModeChanged += ModeChanged;
        _node.InternalValueChanged += ValueChanged;
        // Runs once at activation, so a list that is already required and empty gets its item
        // without waiting for a change event.
        Update(context);
    }

    public override void Deactivate()
    {
        // The null check lets Deactivate run safely even when Activate never ran.
        if (_node != null)
        {
            _node.InternalModeChanged -= ModeChanged;
            _node.InternalValueChanged -= ValueChanged;
        }

        base.Deactivate();
    }

    private void ModeChanged(IFormUpdateContext context)
    {
        Update(context);
    }

    private void ValueChanged(IFormUpdateContext context)
    {
        Update(context);
    }

    void Update(IFormUpdateContext context)
    {
        // Both conditions must hold. An optional empty list, or a required list with one or more
        // items, is left unchanged.
        if (_node.EffectiveMode.IsRequired && !_node.Contents.Any())
        {
            _node.AddNewItem(context);
        }
    }
}
