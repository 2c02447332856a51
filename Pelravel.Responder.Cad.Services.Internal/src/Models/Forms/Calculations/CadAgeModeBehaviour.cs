/*
 * Switches an age field between view and edit modes based on a DateOnly? expression evaluated at
 * the configured path relative to that field. Activate binds the field, builds the expression
 * value source, subscribes to its changes and evaluates once, so the mode is correct before any
 * change arrives. Every later change re-runs the same check. Deactivate only detaches the handler.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;

public class CadAgeModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly ICadFormContextInternal _formContext;
    private readonly string _path;
    /// <summary>
    /// Created in Activate and null until then, which is why ReCalculate checks it.
    /// </summary>
    private IValueSource<DateOnly?>? _dateOfBirthValueSource;
    private IInternalField? _ageField;
    
    public CadAgeModeBehaviour(ICadFormContextInternal formContext, string path)
    {
        _formContext = formContext;
        _path = path;
    }

    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        _ageField = node;
        _dateOfBirthValueSource = _formContext.ValueSourceFactory.CreateExpressionValueSource<DateOnly?>(_ageField, _path);
        _dateOfBirthValueSource.InternalValueChanged += DateOfBirthValueSourceOnInternalValueChanged;
        // Run once now, because the subscription only reacts to later changes.
        ReCalculate(context);
    }

    public override void Deactivate()
    {
        _dateOfBirthValueSource!.InternalValueChanged -= DateOfBirthValueSourceOnInternalValueChanged;
        base.Deactivate();
    }

    private void DateOfBirthValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        ReCalculate(context);
    }

    private void ReCalculate(IFormUpdateContext context)
    {
        if (_ageField != null && _dateOfBirthValueSource != null)
        {
            // No date gives View and any date gives Edit. The field's value itself is never
            // touched.
            var mode = _dateOfBirthValueSource.Value == null ? new FieldMode(FormMode.View) : new FieldMode(FormMode.Edit);
            _ageField.SetIntrinsicMode(mode, context);
        }
    }
}
