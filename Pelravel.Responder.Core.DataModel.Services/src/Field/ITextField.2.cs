using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a string value.
/// </summary>
public interface ITextField : IPrimitiveField<string>
{
    bool IsMultiline { get; }
    bool IsCredential { get; }
    TextFieldTypeCase TextFieldTypeCase { get; }
}
