/*
 * Auto-selects the only visible option of a multiselect choice field, once, at activation. No
 * event is subscribed, so later changes to the codes are not followed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

public class MultiselectChoiceSingleValueBehaviour : BaseCalculationBehaviour
{
    /// <summary>
    /// When set, only codes whose agencyKey attribute equals this value count as visible; null or
    /// empty means every valid code counts.
    /// </summary>
    private readonly string _agencyKey;
    private IInternalMultiselectChoiceField Field { get; set; }

    public MultiselectChoiceSingleValueBehaviour(string agencyKey = null)
    {
        _agencyKey = agencyKey;
    }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        Field = (IInternalMultiselectChoiceField)node;

        CalculateValue(context);
    }

    private void CalculateValue(IFormUpdateContext context)
    {
        // Example: with three codes of which two are invalid, one code is visible and becomes a
        // one-element selection. With two visible codes the field is left untouched.
        if (Field.Codes.Count(IsVisible) == 1)
        {
            SetValueById(Field.Codes.FirstOrDefault(IsVisible)?.Id, context);
        }
    }

    private bool IsVisible(Code code)
    {
        var isValid = code.IsValid();

        if (!string.IsNullOrEmpty(_agencyKey))
        {
            return isValid && code.GetAttributeValue<string>("agencyKey") == _agencyKey;
        }

        return isValid;
    }

    private void SetValueById(string id, IFormUpdateContext context)
    {
        var value = Field.CodeTable?.GetCodeById(id);
        // The single code is wrapped in a list because the field holds a selection of codes.
        Field.SetValueFromCalculation(new List<Code> { value }, context);
    }
}
