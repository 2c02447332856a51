/*
 * Switches an age field between editable and read-only. The field is editable while a
 * date-of-birth expression, evaluated relative to the field, has a value, and read-only while that
 * value is null. Activation builds the value source from the configured path, subscribes to it and
 * sets the mode at once; each later change of the date sets it again.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

public class CadAgeModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly ICadFormContextInternal _formContext;
    private readonly string _path;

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
        // The expression path is resolved against the age field, so the date source can be created
        // only once the field is known.
        _dateOfBirthValueSource = _formContext.ValueSourceFactory.CreateExpressionValueSource<DateOnly?>(_ageField, _path);
        _dateOfBirthValueSource.InternalValueChanged += DateOfBirthValueSourceOnInternalValueChanged;
        
        // Sets the mode right away instead of waiting for the first date change, so the field
        // starts in the correct state.
        Recalculate(context);
    }

    public override void Deactivate()
    {
        _dateOfBirthValueSource!.InternalValueChanged -= DateOfBirthValueSourceOnInternalValueChanged;
        base.Deactivate();
    }

    private void DateOfBirthValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        Recalculate(context);
    }

    private void Recalculate(IFormUpdateContext context)
    {
        if (_ageField is not null && _dateOfBirthValueSource is not null)
        {
            // A non-null date gives Visible, which lets the user edit; a null date gives
            // VisibleReadOnly, which shows the field without allowing edits. The mode is applied
            // through the same update context.
            _ageField.SetIntrinsicMode(_dateOfBirthValueSource.Value != null ? new FieldMode(FormMode.Optional) : new FieldMode(FormMode.ReadOnly), context);
        }
    }
}
