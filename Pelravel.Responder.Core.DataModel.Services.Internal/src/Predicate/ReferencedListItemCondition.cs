/*
 * Evaluates a child condition against the single list item that a list-item choice field currently
 * points at. On activation it captures the choice field's list, listens for changes to the choice,
 * and builds the child condition for the chosen item through the predicate factory. When the
 * choice changes, the old child is unhooked and deactivated, a new one is built for the new item,
 * and the inherited change handler is raised. The result is true only while a child exists and its
 * value is true.
 */
using System.Linq;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    // Creates a predicate based on the interior of one of the nested list in a list of lists. Used to determine exit
    // points in dynamically defined forms.
    public class ReferencedListItemCondition : BaseCondition
    {
        private readonly IPredicateFactory _predicateFactory;
        private readonly IConditionSpec _childSpec;
        private readonly IInternalListItemChoiceField _listItemChoiceField;
        /// <summary>
        /// Set from the choice field on activation, so InitPredicates must not run before
        /// ActivateInternal.
        /// </summary>
        private IListField? _listField;

        /// <summary>
        /// Null when no matching item is chosen or the condition is inactive.
        /// </summary>
        private ICondition? _predicate;

        public ReferencedListItemCondition(
            IPredicateFactory predicateFactory,
            IConditionSpec childSpec,
            IInternalListItemChoiceField listItemChoiceField)
        {
            _predicateFactory = predicateFactory;
            _childSpec = childSpec;
            _listItemChoiceField = listItemChoiceField;
        }

        protected override void ActivateInternal()
        {
            _listField = _listItemChoiceField.ListField;
            _listItemChoiceField.InternalValueChanged += ListFieldInternalValueChanged;

            InitPredicates();
        }

        public override void Deactivate()
        {
            _listItemChoiceField.InternalValueChanged -= ListFieldInternalValueChanged;

            // Tearing the child down here stops it raising changes into a condition that is no
            // longer active.
            if (_predicate is not null)
            {
                _predicate.ValueChanged -= OnSourceChanged;
                _predicate.Deactivate();
                _predicate = null;
            }
        }

        private void ListFieldInternalValueChanged(IFormUpdateContext context)
        {
            if (_predicate is not null)
            {
                _predicate.ValueChanged -= OnSourceChanged;
                _predicate.Deactivate();
                _predicate = null;
            }

            InitPredicates();

            // Raised after the rebuild so that re-evaluation sees the child built for the new
            // choice.
            OnSourceChanged(context);
        }

        private void InitPredicates()
        {
            // Picks the item whose ID equals the choice value; if none matches, no child is built
            // and Evaluate returns false.
            var item = _listField!.Children!.FirstOrDefault(x => x.ID == _listItemChoiceField.Value);
            // The null check on _predicate keeps a second child from being built and subscribed on
            // top of an existing one.
            if (item is not null && _predicate is null)
            {
                _predicate = _predicateFactory.CreatePredicate(_childSpec, item);
                _predicate.ValueChanged += OnSourceChanged;
                _predicate.Activate();
            }
        }

        protected override bool Evaluate()
        {
            return _predicate?.Value == true;
        }
    }
}
