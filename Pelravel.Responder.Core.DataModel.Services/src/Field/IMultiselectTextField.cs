/*
 * Text field whose value is a collection of strings for multiple selection, with a text case
 * setting.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Text field allowing multiple selection.
/// </summary>
public interface IMultiselectTextField : IPrimitiveField<ICollection<string>>,
    ISimpleValueSource<ICollection<string>>
{
	TextFieldTypeCase TextFieldTypeCase { get; }
}
