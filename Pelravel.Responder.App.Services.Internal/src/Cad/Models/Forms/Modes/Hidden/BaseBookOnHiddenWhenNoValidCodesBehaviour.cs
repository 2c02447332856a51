/*
 * Extends the book-on incident rule with a check on the field's code options. If the field is a
 * multiselect choice field and none of its codes passes IsValidCode, its value is cleared and it
 * is disabled. Otherwise the base rule applies: read-only when an incident is attached, and the
 * initial mode when none is. Subclasses narrow IsValidCode to decide which codes count.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

/// <summary>
/// A mode behaviour that hides a 'band' (to be replaced alongside the header) when a field is hidden, ensuring the pre/post fields don't
/// look something like:
/// <br />
/// -------------- <i>my header [perhaps something else] xyz </i><br />
/// [blank area because band is hidden]<br />
/// -------------- <i>other header</i><br />
/// abc             <br />
/// -------------- <i>other header</i><br />
/// [pre... hidden blank... post? ] xyz<br />
/// <p>
/// This will be supercede the options for the list being hidden, so the field is hidden + sections/bands as well.
/// </p>
/// </summary>
/// <remarks>
/// Do not use this with mandatory options (though this behaviour should respect those anyway). Use with options where non-displayable
/// values implies 'no preference'</remarks>
[Obsolete]
public abstract class BaseBookOnHiddenWhenNoValidCodesBehaviour : BookedOnWithIncidentModeBehaviour
{
    private IInternalMultiselectChoiceField? _choiceField;
    protected BaseBookOnHiddenWhenNoValidCodesBehaviour(FormMode initialState) : base(initialState)
    {
    }

    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        // The choice field must be captured before the base Activate is called, because that call
        // runs UpdateMode straight away and needs _choiceField to be set.
        if (node is IInternalMultiselectChoiceField choiceField)
        {
            _choiceField = choiceField;
        }
        
        base.Activate(node, context);
    }

    protected override void UpdateMode(IFormUpdateContext context)
    {
        if (_choiceField is not null && !_choiceField.Codes.Any(IsValidCode))
        {
            // The value is cleared first so that no selection remains on a field that offers no
            // valid codes.
            _choiceField.SetValueFromCalculation(null, context);
            _choiceField.SetIntrinsicMode(new FieldMode(FormMode.Hidden), context);
            return;
        }

        base.UpdateMode(context);
    }

    protected virtual bool IsValidCode(Code code) => code.IsValid();
}
