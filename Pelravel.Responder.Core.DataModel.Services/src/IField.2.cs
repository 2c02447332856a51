using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

/// <summary>
///     Represents a field of data in the model.
/// </summary>
public interface IField : INode, IHasEffectiveMode
{
    /// <summary>
    ///     Event used to notify the `Mode` has changed
    /// </summary>
    event EventHandler ModeChanged;

    /// <summary>
    ///     Event used to notify the `Value` has changed
    /// </summary>
    event EventHandler ValueChanged;

    /// <summary>
    ///     Returns the `Label` of the field
    /// </summary>
    IDynamicLabel Label { get; }

    /// <summary>
    ///     Returns if the field `Mode` is editable
    /// </summary>
    bool IsEditable { get; }

    /// <summary>
    ///     Returns if the field `Mode` is required
    /// </summary>
    bool IsRequired { get; }

    /// <summary>
    ///     Returns if the field `Mode` is available
    /// </summary>
    bool IsAvailable { get; }

    /// <summary>
    ///     Returns if the field `Mode` is retained
    /// </summary>
    bool IsRetained { get; }

    string? UnrepresentableValue { get; }

    FieldMode IntrinsicMode { get; }

    bool ContainsText(string textFilter);
}
