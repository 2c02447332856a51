/*
 * Field holding a nullable boolean, so unset stays distinct from false, with optional labels for
 * the true and false choices.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Boolean field.
/// </summary>
public interface IBooleanField : IPrimitiveField<bool?>,
    ISimpleValueSource<bool?>
{
	IDynamicLabel? TrueLabel { get; }

	IDynamicLabel? FalseLabel { get; }
}
