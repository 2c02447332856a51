/*
 * Preselects a multiselect choice field when exactly one of its codes is valid, setting the field
 * to a one-item list of that code. This runs once, on activation, and subscribes to nothing, so no
 * Deactivate cleanup is needed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
    public class MultiselectChoiceSingleValueBehaviour : BaseCalculationBehaviour
    {
        private IInternalMultiselectChoiceField Field { get; set; }

        public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            Field = (IInternalMultiselectChoiceField)node;

            CalculateValue(context);
        }

        private void CalculateValue(IFormUpdateContext context)
        {
            // Example: with codes A (valid) and B (invalid) the field becomes [A], replacing any
            // current selection; with two valid codes or none it is left untouched.
            if (Field.Codes.Count(x => x.IsValid()) == 1)
            {
                var id = Field.Codes.FirstOrDefault(x => x.IsValid())?.Id;
                SetValueById(id, context);
            }
        }

        private void SetValueById(string id, IFormUpdateContext context)
        {
            var code = Field.CodeTable.GetCodeById(id);
            Field.SetValueFromCalculation(new List<Code> { code }, context);
        }
    }
}
