/*
 * Preselects a multiselect choice field when exactly one of its codes is valid, setting a one-item
 * list on activation. It calculates only once and does not listen for later changes. With zero or
 * several valid codes the value is left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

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
            //If there is only one value show it.
            if (Field.Codes.Count(x => x.IsValid()) == 1)
            {
                SetValueById(Field.Codes.FirstOrDefault(x => x.IsValid())?.Id, context);
            }
        }

        private void SetValueById(string id, IFormUpdateContext context)
        {
            var code = Field.CodeTable.GetCodeById(id);
            // A multiselect value is a list of codes, so the single resolved code is wrapped in a
            // new one-element list.
            Field.SetValueFromCalculation(new List<Code>{code}, context);
        }
    }
}
