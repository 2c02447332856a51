/*
 * An editable form that is also a root node and yields the tags it collects.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.Camera.Services.Tagging;

public interface ICameraTagsForm : IEditableForm, IRootNode<IField>
{
    IEnumerable<CameraTag> GetTags();
}
