/*
 * Field holding a single string, with flags for multiline and credential input and a text case
 * setting.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Text field.
/// </summary>
public interface ITextField : IPrimitiveField<string>,
    ISimpleValueSource<string>
{
	bool IsMultiline { get; }

	bool IsCredential { get; }

	TextFieldTypeCase TextFieldTypeCase { get; }
}
