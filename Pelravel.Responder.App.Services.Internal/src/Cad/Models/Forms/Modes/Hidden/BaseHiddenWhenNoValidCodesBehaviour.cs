/*
 * Makes a choice field Mandatory when at least one of its codes passes IsValidCode, and Disabled
 * when none do. The decision is made once, on activation. Nodes that are not choice fields are
 * left untouched. Nothing is subscribed, so the mode is not recomputed if the codes change later.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes.Hidden;

#pragma warning disable CS0618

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
public abstract class BaseHiddenWhenNoValidCodesBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        if (node is IInternalChoiceField choiceField)
        {
            UpdateFieldMode(choiceField, context);
        }
    }

    private void UpdateFieldMode(IInternalChoiceField choiceField, IFormUpdateContext context)
    {
        // For example, a list where no code passes IsValidCode, including an empty list, gives
        // Disabled. A single valid code is enough for Mandatory.
        var mode = choiceField.Codes.Any(IsValidCode)
            ? new FieldMode(FormMode.Required)
            : new FieldMode(FormMode.Hidden);

        choiceField.SetIntrinsicMode(mode, context);
    }

    /// <summary>
    /// Subclasses override this to narrow which codes count. The default defers to each code's own
    /// IsValid.
    /// </summary>
    protected virtual bool IsValidCode(Code code) => code.IsValid();
}
