/*
 * Internal primitive field that reports whether it still holds an unedited default and can take
 * values from calculations as well as from users.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalPrimitiveField : IPrimitiveField, IInternalField
{
    bool IsDefaultAndUnedited { get; }

    /// <summary>
    /// Set field to a value from a calculation. This is different to SetValue, which is for user input.
    /// This method will set IsDefault to false, so that the field is no longer considered to be empty from
    /// user perspective.
    /// </summary>
    bool SetValueFromCalculation(object? value, IFormUpdateContext context);
}

/// <summary>
/// An internal primitive field typed by its value, which it also offers as a value source.
/// </summary>
public interface IInternalPrimitiveField<out TValue> : IInternalPrimitiveField, IPrimitiveField<TValue>, IValueSource<TValue>
{
}
