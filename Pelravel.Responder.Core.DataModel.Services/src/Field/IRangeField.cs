/*
 * Field holding a nullable range value; an IsRange flag appears both here and on the range value
 * itself.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Range field.
/// </summary>
public interface IRangeField : IPrimitiveField<IRangeValue?>,
    ISimpleValueSource<IRangeValue?>
{
	bool IsRange { get; }
}
