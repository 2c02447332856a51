/*
 * String field that is also a code field, taking the shared Select setting, with a text case
 * setting.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Suggesting field.
/// </summary>
public interface ISuggestingTextField : IPrimitiveField<string>,
    ISimpleValueSource<string>, ICodeField, ISuggestingTextFieldShared
{

	TextFieldTypeCase TextFieldTypeCase { get; }
}
