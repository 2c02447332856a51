/*
 * Hides a field when it has nothing to show. An unpopulated field is hidden once on activation. A
 * populated composite field is instead watched: each time its children are activated, list items
 * whose children are all invisible are hidden, and then the field itself is hidden if none of its
 * children are visible. The subscription made in Activate is removed in Deactivate.
 */
#nullable enable

using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour
{
    public class HideEmptyModeBehaviour : StaticModeBehaviour
    {
        /// <summary>
        /// Set only when Activate takes the composite branch. Deactivate checks it to know whether
        /// there is a handler to remove.
        /// </summary>
        private IInternalCompositeNode<IInternalField>? _field;

        public HideEmptyModeBehaviour(FormMode formMode) : base(formMode)
        {
        }

        public HideEmptyModeBehaviour(FieldMode fieldMode) : base(fieldMode)
        {
        }

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);

            // Unpopulated fields are hidden here and never subscribed, so this behaviour does not
            // check them again later.
            if (field.IsPopulated == false)
            {
                SetHidden(field, context);
            }
            else if (field is IInternalCompositeNode<IInternalField> compositeField)
            {
                _field = compositeField;
                _field.InternalChildrenActivated += SetHiddenIfNoVisibleChildren;
            }
        }

        private void SetHiddenIfNoVisibleChildren(IFormUpdateContext formUpdateContext)
        {
            if (_field is IInternalListField listField)
            {
                HideEmptyListFieldItems(listField, formUpdateContext);
            }

            // All is true for an empty sequence, so a composite with no children is hidden too.
            if (_field.ChildrenInternal.All(x => !x.IsVisible))
            {
                SetHidden(_field as IInternalField, formUpdateContext);
            }
        }

        private void HideEmptyListFieldItems(IInternalListField listField, IFormUpdateContext formUpdateContext)
        {
            foreach (IListFieldItem listFieldItem in listField.Children)
            {
                // The same empty rule applies per item: an item with no children is hidden.
                if (listFieldItem.Children.All(x => !x.IsVisible))
                {
                    SetHidden(listFieldItem as IInternalField, formUpdateContext);
                }
            }
        }

        private void SetHidden(IInternalField field, IFormUpdateContext formUpdateContext)
        {
            field.SetIntrinsicMode(new FieldMode(FormMode.Hide), formUpdateContext);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            if (_field != null)
            {
                _field.InternalChildrenActivated -= SetHiddenIfNoVisibleChildren;
            }
        }
    }
}
