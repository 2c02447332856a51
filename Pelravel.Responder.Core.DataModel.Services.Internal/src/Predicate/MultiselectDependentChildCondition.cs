/*
 * Supplies the selected codes of a dependent multiselect field as the child values used by the
 * dependent-child base condition.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class MultiselectDependentChildCondition : BaseDependentChildCondition
    {
        private IInternalDependentMultiselectChoiceField _multiselectField;

        public MultiselectDependentChildCondition(IInternalDependentMultiselectChoiceField childValueSource) : base(
            childValueSource)
        {
            _multiselectField = childValueSource;
        }

        /// <summary>
        /// An unset selection is treated as an empty list, so the base sees no values rather than
        /// null.
        /// </summary>
        protected override IEnumerable<Code> ChildValues => _multiselectField.Value ?? new List<Code>();
    }
}
