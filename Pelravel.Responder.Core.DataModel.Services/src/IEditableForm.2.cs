using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

/// <summary>
///     Represents a `Form` that is editable.
/// </summary>
public interface IEditableForm : IRootNode, IDisposable
{
    string Label { get; }

    string? TimelineTitle { get; }

    bool IsFromBarcode { get; }

    INode FindNode(string path);

    event EventHandler TimelineValueChanged;
}
