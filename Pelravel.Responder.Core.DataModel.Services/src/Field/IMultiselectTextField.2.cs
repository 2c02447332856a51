namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

/// <summary>
///     A field that holds a multi valued string value.
/// </summary>
public interface IMultiselectTextField : IPrimitiveField<ICollection<string>>
{
    TextFieldTypeCase TextFieldTypeCase { get; }
}
