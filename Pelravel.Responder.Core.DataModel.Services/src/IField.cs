/*
 * Contract for a form node that holds a value. It exposes the label, the editing flags derived
 * from its mode, its intrinsic mode and any stored value that does not fit the field's type. It
 * raises events when its mode or its value changes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface IField : INode, IHasEffectiveMode
{
    public event EventHandler ModeChanged;
    public event EventHandler ValueChanged;
    public IDynamicLabel Label { get; }

    /// <summary>
    /// Whether the field can be edited by the user. Non-inclusive of masked/read mode.
    /// </summary>
    public bool IsEditable { get; }
    
    /// <summary>
    /// Whether the field is required on its form. Can only be set when the field is editable.
    /// </summary>
    public bool IsRequired { get; }

    /// <summary>
    /// Whether the field is available and therefore show up on the array form. Can only be set when the field is editable or required.
    /// </summary>
    public bool IsAvailable { get; }
    
    /// <summary>
    /// Whether the field should be included in the retained scope field set.
    /// When the mode of the field is masked, this setting (and only this setting) should be used instead of available.
    /// </summary>
    public bool IsRetained { get; }
    
    /// <summary>
    /// Whether the field contains a value not of its type.
    /// </summary>
    public string? UnrepresentableValue { get; }
    
    /// <summary>
    /// The field's own mode, suitable as the intrinsic argument that
    /// FieldMode.CalculateEffectiveFieldMode combines with a parent's mode.
    /// </summary>
    public FieldMode IntrinsicMode { get; }

    /// <summary>
    /// Lets callers filter fields by a text query; how the text is matched is left to implementers.
    /// </summary>
    public bool ContainsText(string textFilter);
}
