/*
 * Hides a field that has nothing to show by setting a Hidden intrinsic mode. An unpopulated field
 * is hidden as soon as the behaviour activates. A populated composite instead waits for its
 * children to activate. It then hides any list items whose children are all invisible, and hides
 * the field itself if every child is invisible.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;

public class HideEmptyModeBehaviour : StaticModeBehaviour
{
    private IInternalCompositeNode<IInternalField> _field;

    public HideEmptyModeBehaviour(FormMode formMode) : base(formMode)
    {
    }

    public HideEmptyModeBehaviour(FieldMode fieldMode) : base(fieldMode)
    {
    }

    public override void Activate(IInternalField field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        if (!field.IsPopulated)
        {
            SetHidden(field, context);
        }
        else if (field is IInternalCompositeNode<IInternalField> compositeNode)
        {
            _field = compositeNode;
            _field.InternalChildrenActivated += SetHiddenIfNoVisibleChildren;
        }
    }

    private void SetHiddenIfNoVisibleChildren(IFormUpdateContext formUpdateContext)
    {
        // List items are hidden first so that the check below already sees them as invisible; a
        // list whose items all end up hidden is then hidden too.
        if (_field is IInternalListField internalListField)
        {
            HideEmptyListFieldItems(internalListField, formUpdateContext);
        }

        // All returns true when there are no children, so a populated composite with no children
        // is hidden as well.
        if (_field.ChildrenInternal.All(x => x.IsVisible == false))
        {
            SetHidden(_field as IInternalField, formUpdateContext);
        }
    }

    private void HideEmptyListFieldItems(IInternalListField listField, IFormUpdateContext formUpdateContext)
    {
        foreach (var listFieldItem in listField.Children)
        {
            if (listFieldItem.Children.All(x => x.IsVisible == false))
            {
                SetHidden(listFieldItem as IInternalField, formUpdateContext);
            }
        }
    }

    private void SetHidden(IInternalField field, IFormUpdateContext formUpdateContext)
    {
        field.SetIntrinsicMode(new FieldMode(FormMode.Hidden, null), formUpdateContext);
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // _field is set only for populated composites, so other fields have no handler to remove.
        if (_field != null)
        {
            _field.InternalChildrenActivated -= SetHiddenIfNoVisibleChildren;
        }
    }
}
