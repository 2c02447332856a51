using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a suggestable string value.
/// </summary>
public interface ISuggestingTextField : IPrimitiveField<string>, ICategorizedCodeField
{
    string? Select { get; }
    TextFieldTypeCase TextFieldTypeCase { get; }
}
