/*
 * Keeps a required list field from being empty by adding a blank item whenever its mode or value
 * changes and no items remain. On activation it hooks the node's mode and value events and runs
 * the check once straight away; on deactivation it unhooks both events.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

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

        Update(context);
    }

    public override void Deactivate()
    {
        // The null check lets Deactivate run without error when Activate never stored a node.
        if (_node is not null)
        {
            _node.InternalModeChanged -= ModeChanged;
            _node.InternalValueChanged -= ValueChanged;
        }

        base.Deactivate();
    }

    void ModeChanged(IFormUpdateContext context) => Update(context);
    void ValueChanged(IFormUpdateContext context) => Update(context);

    private void Update(IFormUpdateContext context)
    {
        // Items are added only under an editable form, so a required list under any other root
        // stays empty; list sections are excluded even when they are required.
        if (_node.EffectiveMode.IsRequired &&
            _node.Contents.Any() == false &&
            _node.RootNode is IEditableForm &&
            !(_node is IInternalListSection))
        {
            _ = _node.AddNewItem(context, null);
        }
    }
}
