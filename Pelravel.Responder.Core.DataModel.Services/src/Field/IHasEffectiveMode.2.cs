using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     Defines an interface to return the evaluated/calculated `FieldMode` of a field.
/// </summary>
public interface IHasEffectiveMode
{
    /// <summary>
    ///     The mode of the field when taking into consideration underlying factors.
    /// </summary>
    FieldMode EffectiveMode { get; }
}
