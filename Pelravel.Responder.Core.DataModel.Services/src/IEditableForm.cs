/*
 * Contract for the root of an editable form: it finds nodes by path, exposes a label and a
 * timeline title, and raises an event when the timeline value changes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface IEditableForm : IRootNode
{
    public event EventHandler TimelineValueChanged;

    public string Label { get; }

    public string TimelineTitle { get; }

    /// <summary>
    /// Returns null when no node matches the path.
    /// </summary>
    public INode? FindNode(string path);

    // Used in various analyses to determine whether barcode was used to populate form initially and can therefore skip the need to search
    public bool IsFromBarcode { get; }
}
