/*
 * Exposes the field mode currently in effect for a node.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IHasEffectiveMode
{
	FieldMode EffectiveMode { get; }
}
